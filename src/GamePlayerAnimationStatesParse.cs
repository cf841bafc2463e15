/*
 * Translates between animation state names and small numeric codes in both directions. Init fills
 * two dictionaries from two literal lists, one keyed by code and one keyed by name, and GetState
 * and GetNumber are plain lookups into them. Both dictionaries start out null, so Init has to run
 * once before either lookup, or the lookup throws NullReferenceException. The codes run from 0 to
 * 143 with one name each. Each pair appears in both lists, so a name turned into its code and back
 * gives the same name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain C# class rather than a MonoBehaviour, so a caller creates it with new and has to call Init
/// itself before any lookup.
/// </summary>
public class GamePlayerAnimationStatesParse {


    /// <summary>
    /// Code-to-name table filled by Init; ushort keys can hold 0 to 65535, but the entries below
    /// use only 0 to 143.
    /// </summary>
    Dictionary<ushort, string> intToState;
    /// <summary>
    /// Name-to-code table; string keys use the default case-sensitive comparer, so names that
    /// differ only in letter case are separate entries.
    /// </summary>
    Dictionary<string, ushort> stateToInt;

    /// <summary>
    /// Leaves both dictionaries null; nothing here calls Init.
    /// </summary>
    public GamePlayerAnimationStatesParse()
    {
    }

    /// <summary>
    /// Builds both tables from scratch; a second call replaces the old dictionaries with new ones
    /// holding the same entries, so lookup results stay the same.
    /// </summary>
    public void Init()
    {
        // Dictionary.Add throws ArgumentException on a repeated key, so each code may appear only
        // once in this list; a new entry needs an unused code, the next free one being 144.
        intToState = new Dictionary<ushort, string>();
        // Code 45 is added first and code 0 appears further down; insertion order has no effect on
        // lookups, only the key matters.
        intToState.Add((ushort)45, "tpose");
        intToState.Add((ushort)1, "idle_tired");
        intToState.Add((ushort)2, "left strafe");
        intToState.Add((ushort)3, "Jog Strafe Right");
        intToState.Add((ushort)4, "Jog Strafe Left");
        intToState.Add((ushort)5, "Left Strafe Walking");
        intToState.Add((ushort)6, "Left Turn");
        intToState.Add((ushort)7, "Side Step");
        intToState.Add((ushort)8, "Standing Idle");
        intToState.Add((ushort)9, "Standard Run");
        intToState.Add((ushort)10, "Running Backwards");
        intToState.Add((ushort)11, "Fast Run");
        intToState.Add((ushort)12, "Soccer Tackle");
        intToState.Add((ushort)13, "Roll Kicking");
        intToState.Add((ushort)14, "walking");
        intToState.Add((ushort)15, "Throw In");
        intToState.Add((ushort)16, "Run To Stop");
        intToState.Add((ushort)17, "Injured Run");
        intToState.Add((ushort)18, "Chip");
        intToState.Add((ushort)19, "Rallying");
        intToState.Add((ushort)20, "Header");
        intToState.Add((ushort)21, "Hit To The Legs");
        intToState.Add((ushort)22, "ReceiveFeet2");
        intToState.Add((ushort)23, "ReceiveFeet");
        intToState.Add((ushort)24, "ReceiveChest");
        intToState.Add((ushort)25, "ReceiveHead");
        intToState.Add((ushort)26, "Receive_magic");
        intToState.Add((ushort)27, "Waving");
        intToState.Add((ushort)28, "Defeat");
        intToState.Add((ushort)29, "Soccer Penalty Kick");
        intToState.Add((ushort)30, "Scissor Kick");
        intToState.Add((ushort)31, "Right Turn");
        intToState.Add((ushort)32, "Kick To The Groin 0");
        intToState.Add((ushort)33, "Standing Up floor 1");
        intToState.Add((ushort)34, "Standing Up 2");
        intToState.Add((ushort)35, "Hit On Legs 0");
        intToState.Add((ushort)36, "Fall Flat 0");
        intToState.Add((ushort)37, "Running Slide 1");
        intToState.Add((ushort)38, "StrafingIddle");
        intToState.Add((ushort)39, "Disappointed");
        intToState.Add((ushort)40, "Dismissing");
        intToState.Add((ushort)41, "Telling a secret");
        intToState.Add((ushort)42, "Yelling");
        // DEFEAT here and Defeat at code 28 are both kept, because the reverse table compares
        // names case-sensitively.
        intToState.Add((ushort)43, "DEFEAT");
        intToState.Add((ushort)44, "Defeat Idle");
        // Code 0 fills the slot where 45 would fall in sequence; 0 is also what GetNumber returns
        // for a name it does not know.
        intToState.Add((ushort)0, "idle 0");
        intToState.Add((ushort)46, "Sitting idle");
        intToState.Add((ushort)47, "Soccer Idle");
        intToState.Add((ushort)48, "Unarmed Idle");
        intToState.Add((ushort)49, "Header frontal");
        intToState.Add((ushort)50, "palomita");
        intToState.Add((ushort)51, "fallen Iddle");
        intToState.Add((ushort)52, "getting Hit");
        intToState.Add((ushort)53, "Injured iddle");
        intToState.Add((ushort)54, "Injured run jump");
        intToState.Add((ushort)55, "Injured walk");
        intToState.Add((ushort)56, "Backflip");
        intToState.Add((ushort)57, "Esquivada");
        intToState.Add((ushort)58, "kickUpSoccerBall");
        intToState.Add((ushort)59, "Right strafe walking");
        intToState.Add((ushort)60, "sad Walk");
        intToState.Add((ushort)61, "Stop walking");
        intToState.Add((ushort)62, "Walking backwards");
        intToState.Add((ushort)63, "JUMPS & HEADERS");
        intToState.Add((ushort)64, "Standard Run (1) 0");
        intToState.Add((ushort)65, "Soccer Pass2");
        intToState.Add((ushort)66, "Rallying 0");
        intToState.Add((ushort)67, "Waving 0");
        intToState.Add((ushort)68, "MAKE A GOAL");
        intToState.Add((ushort)69, "Esquivada aire");
        intToState.Add((ushort)70, "push");
        intToState.Add((ushort)71, "throwIn Idle");
        intToState.Add((ushort)72, "turn_ball");
        intToState.Add((ushort)73, "Jump Down 0");
        intToState.Add((ushort)74, "Jump Land");
        intToState.Add((ushort)75, "Jump Up");
        intToState.Add((ushort)76, "Throw In 0");
        intToState.Add((ushort)77, "frenada");
        intToState.Add((ushort)78, "U Turn");
        intToState.Add((ushort)79, "Jump Intro");
        intToState.Add((ushort)80, "quick recenter");
        // idle, idle 0 and idle_tired are distinct keys; lookups match the whole string exactly,
        // with no trimming or suffix matching.
        intToState.Add((ushort)81, "idle");
        intToState.Add((ushort)82, "StrafingIddle 0");
        intToState.Add((ushort)83, "strafe idle");
        intToState.Add((ushort)84, "left strafe walk");
        intToState.Add((ushort)85, "left strafe jog");
        intToState.Add((ushort)86, "run backwards");
        intToState.Add((ushort)87, "right strafe walk");
        intToState.Add((ushort)88, "right strafe jog");
        intToState.Add((ushort)89, "walk");
        // fast run here and Fast Run at code 11 are separate entries; a lookup with any other
        // capitalisation, such as FAST RUN, finds neither.
        intToState.Add((ushort)90, "fast run");
        intToState.Add((ushort)91, "run");
        intToState.Add((ushort)92, "Small Tackle");
        intToState.Add((ushort)93, "Dodge Air");
        intToState.Add((ushort)94, "Dodge");
        intToState.Add((ushort)95, "Dodge Air Run");
        intToState.Add((ushort)96, "Cannot");
        intToState.Add((ushort)97, "run 0");
        intToState.Add((ushort)98, "run tired");
        intToState.Add((ushort)99, "ReceivePants");
        // The Pass variants take codes 100 to 115 in mixed order, for example Pass right 0 at 104
        // before Pass right at 106; each name still has its own code.
        intToState.Add((ushort)100, "Pass");
        intToState.Add((ushort)101, "Pass 0");
        intToState.Add((ushort)102, "Pass left");
        intToState.Add((ushort)103, "Pass left 0");
        intToState.Add((ushort)104, "Pass right 0");
        intToState.Add((ushort)105, "Pass back 0");
        intToState.Add((ushort)106, "Pass right");
        intToState.Add((ushort)107, "Pass back");
        intToState.Add((ushort)108, "Pass center");
        intToState.Add((ushort)109, "Pass center 0");
        intToState.Add((ushort)110, "Pass center left");
        intToState.Add((ushort)111, "Pass center left 0");
        intToState.Add((ushort)112, "Pass center right 0");
        intToState.Add((ushort)113, "Pass center back 0");
        intToState.Add((ushort)114, "Pass center right");
        intToState.Add((ushort)115, "Pass center back");
        intToState.Add((ushort)116, "Rallying 1");
        intToState.Add((ushort)117, "Waving 1");
        intToState.Add((ushort)118, "Standing Idle 0");
        intToState.Add((ushort)119, "Receive_03");
        intToState.Add((ushort)120, "Standing Frente");
        intToState.Add((ushort)121, "Standing Espalda");
        intToState.Add((ushort)122, "Header L");
        intToState.Add((ushort)123, "Header R");
        intToState.Add((ushort)124, "cheer run 0");
        intToState.Add((ushort)125, "cheer run 1");
        intToState.Add((ushort)126, "cheer run 2");
        intToState.Add((ushort)127, "Chilena Down 0");
        intToState.Add((ushort)128, "Chilena");
        intToState.Add((ushort)129, "Fast Run 0");
        intToState.Add((ushort)130, "Fast_ Run L");
        intToState.Add((ushort)131, "Fast Run R");
        intToState.Add((ushort)132, "run_Dribble");
        intToState.Add((ushort)133, "Std Run L");
        intToState.Add((ushort)134, "Std Run R");
        intToState.Add((ushort)135, "run_Dribble Tired");
        intToState.Add((ushort)136, "Walk_Ball");
        intToState.Add((ushort)137, "Walk L");
        intToState.Add((ushort)138, "Walk R");
        intToState.Add((ushort)139, "Offensive Idle 0");
        intToState.Add((ushort)140, "kick_01");
        intToState.Add((ushort)141, "kick_01 0");
        intToState.Add((ushort)142, "ReceiveChestSpeed");
        // Last code entry; the table covers 0 through 143 with no gap, 144 entries in all.
        intToState.Add((ushort)143, "ReceiveHeadSpeed");

        // The reverse table is a separate literal list, so each change in the code table needs the
        // matching change here, or GetState and GetNumber disagree for that entry.
        stateToInt = new Dictionary<string, ushort>();
        // Entries follow the code table pair for pair and in the same order. Add throws
        // ArgumentException here too if a name is repeated.
        stateToInt.Add("tpose", (ushort)45);
        stateToInt.Add("idle_tired", (ushort)1);
        stateToInt.Add("left strafe", (ushort)2);
        stateToInt.Add("Jog Strafe Right", (ushort)3);
        stateToInt.Add("Jog Strafe Left", (ushort)4);
        stateToInt.Add("Left Strafe Walking", (ushort)5);
        stateToInt.Add("Left Turn", (ushort)6);
        stateToInt.Add("Side Step", (ushort)7);
        stateToInt.Add("Standing Idle", (ushort)8);
        stateToInt.Add("Standard Run", (ushort)9);
        stateToInt.Add("Running Backwards", (ushort)10);
        stateToInt.Add("Fast Run", (ushort)11);
        stateToInt.Add("Soccer Tackle", (ushort)12);
        stateToInt.Add("Roll Kicking", (ushort)13);
        stateToInt.Add("walking", (ushort)14);
        stateToInt.Add("Throw In", (ushort)15);
        stateToInt.Add("Run To Stop", (ushort)16);
        stateToInt.Add("Injured Run", (ushort)17);
        stateToInt.Add("Chip", (ushort)18);
        stateToInt.Add("Rallying", (ushort)19);
        stateToInt.Add("Header", (ushort)20);
        stateToInt.Add("Hit To The Legs", (ushort)21);
        stateToInt.Add("ReceiveFeet2", (ushort)22);
        stateToInt.Add("ReceiveFeet", (ushort)23);
        stateToInt.Add("ReceiveChest", (ushort)24);
        stateToInt.Add("ReceiveHead", (ushort)25);
        stateToInt.Add("Receive_magic", (ushort)26);
        stateToInt.Add("Waving", (ushort)27);
        stateToInt.Add("Defeat", (ushort)28);
        stateToInt.Add("Soccer Penalty Kick", (ushort)29);
        stateToInt.Add("Scissor Kick", (ushort)30);
        stateToInt.Add("Right Turn", (ushort)31);
        stateToInt.Add("Kick To The Groin 0", (ushort)32);
        stateToInt.Add("Standing Up floor 1", (ushort)33);
        stateToInt.Add("Standing Up 2", (ushort)34);
        stateToInt.Add("Hit On Legs 0", (ushort)35);
        stateToInt.Add("Fall Flat 0", (ushort)36);
        stateToInt.Add("Running Slide 1", (ushort)37);
        stateToInt.Add("StrafingIddle", (ushort)38);
        stateToInt.Add("Disappointed", (ushort)39);
        stateToInt.Add("Dismissing", (ushort)40);
        stateToInt.Add("Telling a secret", (ushort)41);
        stateToInt.Add("Yelling", (ushort)42);
        stateToInt.Add("DEFEAT", (ushort)43);
        stateToInt.Add("Defeat Idle", (ushort)44);
        // Reverse of code 0; GetNumber returns 0 for this name and also for any name not listed,
        // so a result of 0 alone does not show that the name was found.
        stateToInt.Add("idle 0", (ushort)0);
        stateToInt.Add("Sitting idle", (ushort)46);
        stateToInt.Add("Soccer Idle", (ushort)47);
        stateToInt.Add("Unarmed Idle", (ushort)48);
        stateToInt.Add("Header frontal", (ushort)49);
        stateToInt.Add("palomita", (ushort)50);
        stateToInt.Add("fallen Iddle", (ushort)51);
        stateToInt.Add("getting Hit", (ushort)52);
        stateToInt.Add("Injured iddle", (ushort)53);
        stateToInt.Add("Injured run jump", (ushort)54);
        stateToInt.Add("Injured walk", (ushort)55);
        stateToInt.Add("Backflip", (ushort)56);
        stateToInt.Add("Esquivada", (ushort)57);
        stateToInt.Add("kickUpSoccerBall", (ushort)58);
        stateToInt.Add("Right strafe walking", (ushort)59);
        stateToInt.Add("sad Walk", (ushort)60);
        stateToInt.Add("Stop walking", (ushort)61);
        stateToInt.Add("Walking backwards", (ushort)62);
        stateToInt.Add("JUMPS & HEADERS", (ushort)63);
        stateToInt.Add("Standard Run (1) 0", (ushort)64);
        stateToInt.Add("Soccer Pass2", (ushort)65);
        stateToInt.Add("Rallying 0", (ushort)66);
        stateToInt.Add("Waving 0", (ushort)67);
        stateToInt.Add("MAKE A GOAL", (ushort)68);
        stateToInt.Add("Esquivada aire", (ushort)69);
        stateToInt.Add("push", (ushort)70);
        stateToInt.Add("throwIn Idle", (ushort)71);
        stateToInt.Add("turn_ball", (ushort)72);
        stateToInt.Add("Jump Down 0", (ushort)73);
        stateToInt.Add("Jump Land", (ushort)74);
        stateToInt.Add("Jump Up", (ushort)75);
        stateToInt.Add("Throw In 0", (ushort)76);
        stateToInt.Add("frenada", (ushort)77);
        stateToInt.Add("U Turn", (ushort)78);
        stateToInt.Add("Jump Intro", (ushort)79);
        stateToInt.Add("quick recenter", (ushort)80);
        stateToInt.Add("idle", (ushort)81);
        stateToInt.Add("StrafingIddle 0", (ushort)82);
        stateToInt.Add("strafe idle", (ushort)83);
        stateToInt.Add("left strafe walk", (ushort)84);
        stateToInt.Add("left strafe jog", (ushort)85);
        stateToInt.Add("run backwards", (ushort)86);
        stateToInt.Add("right strafe walk", (ushort)87);
        stateToInt.Add("right strafe jog", (ushort)88);
        stateToInt.Add("walk", (ushort)89);
        stateToInt.Add("fast run", (ushort)90);
        stateToInt.Add("run", (ushort)91);
        stateToInt.Add("Small Tackle", (ushort)92);
        stateToInt.Add("Dodge Air", (ushort)93);
        stateToInt.Add("Dodge", (ushort)94);
        stateToInt.Add("Dodge Air Run", (ushort)95);
        stateToInt.Add("Cannot", (ushort)96);
        stateToInt.Add("run 0", (ushort)97);
        stateToInt.Add("run tired", (ushort)98);
        stateToInt.Add("ReceivePants", (ushort)99);
        stateToInt.Add("Pass", (ushort)100);
        stateToInt.Add("Pass 0", (ushort)101);
        stateToInt.Add("Pass left", (ushort)102);
        stateToInt.Add("Pass left 0", (ushort)103);
        stateToInt.Add("Pass right 0", (ushort)104);
        stateToInt.Add("Pass back 0", (ushort)105);
        stateToInt.Add("Pass right", (ushort)106);
        stateToInt.Add("Pass back", (ushort)107);
        stateToInt.Add("Pass center", (ushort)108);
        stateToInt.Add("Pass center 0", (ushort)109);
        stateToInt.Add("Pass center left", (ushort)110);
        stateToInt.Add("Pass center left 0", (ushort)111);
        stateToInt.Add("Pass center right 0", (ushort)112);
        stateToInt.Add("Pass center back 0", (ushort)113);
        stateToInt.Add("Pass center right", (ushort)114);
        stateToInt.Add("Pass center back", (ushort)115);
        stateToInt.Add("Rallying 1", (ushort)116);
        stateToInt.Add("Waving 1", (ushort)117);
        stateToInt.Add("Standing Idle 0", (ushort)118);
        stateToInt.Add("Receive_03", (ushort)119);
        stateToInt.Add("Standing Frente", (ushort)120);
        stateToInt.Add("Standing Espalda", (ushort)121);
        stateToInt.Add("Header L", (ushort)122);
        stateToInt.Add("Header R", (ushort)123);
        stateToInt.Add("cheer run 0", (ushort)124);
        stateToInt.Add("cheer run 1", (ushort)125);
        stateToInt.Add("cheer run 2", (ushort)126);
        stateToInt.Add("Chilena Down 0", (ushort)127);
        stateToInt.Add("Chilena", (ushort)128);
        stateToInt.Add("Fast Run 0", (ushort)129);
        stateToInt.Add("Fast_ Run L", (ushort)130);
        stateToInt.Add("Fast Run R", (ushort)131);
        stateToInt.Add("run_Dribble", (ushort)132);
        stateToInt.Add("Std Run L", (ushort)133);
        stateToInt.Add("Std Run R", (ushort)134);
        stateToInt.Add("run_Dribble Tired", (ushort)135);
        stateToInt.Add("Walk_Ball", (ushort)136);
        stateToInt.Add("Walk L", (ushort)137);
        stateToInt.Add("Walk R", (ushort)138);
        stateToInt.Add("Offensive Idle 0", (ushort)139);
        stateToInt.Add("kick_01", (ushort)140);
        stateToInt.Add("kick_01 0", (ushort)141);
        stateToInt.Add("ReceiveChestSpeed", (ushort)142);
        // Last name entry; a state added after 143 has to go into both tables.
        stateToInt.Add("ReceiveHeadSpeed", (ushort)143);
    }

    /// <summary>
    /// Returns the name for a code, or null when the code has no entry, because TryGetValue sets
    /// its out value to the string default. For example, GetState(20) gives Header and
    /// GetState(144) gives null. Throws NullReferenceException if Init has not run.
    /// </summary>
    public string GetState(ushort n)
    {
        string s;
        // The bool result is ignored; the out value alone carries both the found name and the null
        // for a missing code.
        intToState.TryGetValue(n, out s);
        // Callers that pass this result on have to allow for null.
        return s;
    }

    /// <summary>
    /// Returns the code for an exact, case-sensitive name, or 0 when the name is missing. For
    /// example, GetNumber("Header") gives 20, GetState(20) gives Header back, and
    /// GetNumber("header") gives 0. A null name makes TryGetValue throw ArgumentNullException.
    /// </summary>
    public ushort GetNumber(string t)
    {
        // Starts unassigned; TryGetValue always writes it, either with the stored code or with 0.
        ushort an;
        // There is no found-check, so a missing name falls through with the ushort default 0,
        // which is also the code of idle 0.
        stateToInt.TryGetValue(t, out an);
        return an;
    }
}
