/*
 * Maps each of 63 player state classes to a fixed ushort code and back, so a state can be stored
 * or exchanged as a small number instead of a Type. Init fills two dictionaries holding the same
 * 63 pairs in mirror image: one is keyed by code and one by Type. GetState and GetNumber only read
 * those dictionaries. Nothing is filled in the constructor, so Init must run before either lookup,
 * or the null dictionary throws a NullReferenceException. Codes run without gaps from 0 to 62 in
 * the order the states are listed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GamePlayerStatesParse
{
    /// <summary>
    /// Code-to-type table, null until Init runs. Dictionary.Add throws ArgumentException on a
    /// repeated key, so a duplicated code makes Init fail rather than silently overwrite an entry.
    /// </summary>
    private Dictionary<ushort, Type> intToState;
    /// <summary>
    /// Type-to-code table, the inverse of intToState. It must hold exactly the same pairs. A type
    /// added to only one table resolves in that direction but comes back as null or 0 in the other.
    /// </summary>
    private Dictionary<Type, ushort> stateToInt;
	/// <summary>
	/// Leaves both tables null. Construction and Init are separate steps, so an instance cannot
	/// answer lookups until Init has been called.
	/// </summary>
	public GamePlayerStatesParse()
    {
	}

    /// <summary>
    /// Builds both tables from scratch on each call, replacing any earlier ones. To add a state,
    /// give it the next free code (63) and add matching lines to both tables. Reusing a code or a
    /// type throws ArgumentException partway through. If that happens in the first table,
    /// stateToInt is left as it was before the call.
    /// </summary>
    public void Init()
    {
        intToState = new Dictionary<ushort, Type>();
        intToState.Add((ushort)0                   , typeof( GamePlayerState_AfterShooting ));
        intToState.Add((ushort)1                   , typeof( GamePlayerState_AfterShot ));
        intToState.Add((ushort)2                   , typeof( GamePlayerState_Auto ));
        intToState.Add((ushort)3                   , typeof( GamePlayerState_AutoAttack ));
        intToState.Add((ushort)4                   , typeof( GamePlayerState_AutoAttack_Corner ));
        intToState.Add((ushort)5                   , typeof( GamePlayerState_AutoAttack_Defender ));
        intToState.Add((ushort)6                   , typeof( GamePlayerState_AutoDefense ));
        intToState.Add((ushort)7                   , typeof( GamePlayerState_AutoDefenseBlock ));
        intToState.Add((ushort)8                   , typeof( GamePlayerState_AutoDefenseGoalKeeper ));
        intToState.Add((ushort)9                   , typeof( GamePlayerState_AutoDefense_Corner ));
        intToState.Add((ushort)10                  , typeof( GamePlayerState_Chase ));
        intToState.Add((ushort)11                  , typeof( GamePlayerState_CornerKick ));
        intToState.Add((ushort)12                  , typeof( GamePlayerState_CornerKickHuman ));
        intToState.Add((ushort)13                  , typeof( GamePlayerState_DeepPass ));
        intToState.Add((ushort)14                  , typeof( GamePlayerState_Dodge ));
        intToState.Add((ushort)15                  , typeof( GamePlayerState_DodgeAir ));
        intToState.Add((ushort)16                  , typeof( GamePlayerState_Dribbling ));
        intToState.Add((ushort)17                  , typeof( GamePlayerState_DribblingSharpTurn ));
        intToState.Add((ushort)18                  , typeof( GamePlayerState_DribblingUTurn ));
        intToState.Add((ushort)19                  , typeof( GamePlayerState_FreeKick ));
        intToState.Add((ushort)20                  , typeof( GamePlayerState_GoalCheer ));
        intToState.Add((ushort)21                  , typeof( GamePlayerState_GoalkeeperAnticipate ));
        intToState.Add((ushort)22                  , typeof( GamePlayerState_GoalKeeperGrabbing ));
        intToState.Add((ushort)23                  , typeof( GamePlayerState_GoDefenseNode ));
        intToState.Add((ushort)24                  , typeof( GamePlayerState_GoForwardAWhile ));
        intToState.Add((ushort)25                  , typeof( GamePlayerState_GoToBallAWhile ));
        intToState.Add((ushort)26                  , typeof( GamePlayerState_GoToPosition ));
        intToState.Add((ushort)27                  , typeof( GamePlayerState_HelpAtack ));
        intToState.Add((ushort)28                  , typeof( GamePlayerState_Hit ));
        intToState.Add((ushort)29                  , typeof( GamePlayerState_Iddle ));
        intToState.Add((ushort)30                  , typeof( GamePlayerState_Kicking ));
        intToState.Add((ushort)31                  , typeof( GamePlayerState_KickOff ));
        intToState.Add((ushort)32                  , typeof( GamePlayerState_Lateral ));
        intToState.Add((ushort)33                  , typeof( GamePlayerState_Lobbing ));
        intToState.Add((ushort)34                  , typeof( GamePlayerState_LooseBallPenalty ));
        intToState.Add((ushort)35                  , typeof( GamePlayerState_LooseBallStrike ));
        intToState.Add((ushort)36                  , typeof( GamePlayerState_LooseCorner ));
        intToState.Add((ushort)37                  , typeof( GamePlayerState_LooseDeepPass ));
        intToState.Add((ushort)38                  , typeof( GamePlayerState_LooseLobbing ));
        intToState.Add((ushort)39                  , typeof( GamePlayerState_LoosePassing ));
        intToState.Add((ushort)40                  , typeof( GamePlayerState_Passing ));
        intToState.Add((ushort)41                  , typeof( GamePlayerState_Passing_KickOff ));
        intToState.Add((ushort)42                  , typeof( GamePlayerState_PenaltyDefense ));
        intToState.Add((ushort)43                  , typeof( GamePlayerState_PenaltyKick ));
        intToState.Add((ushort)44                  , typeof( GamePlayerState_PlayerControlled ));
        intToState.Add((ushort)45                  , typeof( GamePlayerState_PlayerControlled_Lateral ));
        intToState.Add((ushort)46                  , typeof( GamePlayerState_RecivePass ));
        intToState.Add((ushort)47                  , typeof( GamePlayerState_Saving ));
        intToState.Add((ushort)48                  , typeof( GamePlayerState_SavingPenalties ));
        intToState.Add((ushort)49                  , typeof( GamePlayerState_Shooting ));
        intToState.Add((ushort)50                  , typeof( GamePlayerState_ShootingArea ));
        intToState.Add((ushort)51                  , typeof( GamePlayerState_SlideTackling ));
        intToState.Add((ushort)52                  , typeof( GamePlayerState_StayAWhile ));
        intToState.Add((ushort)53                  , typeof( GamePlayerState_Tackle ));
        intToState.Add((ushort)54                  , typeof( GamePlayerState_Tackling ));
        intToState.Add((ushort)55                  , typeof( GamePlayerState_ThrowGoalKeeper ));
        intToState.Add((ushort)56                  , typeof( GamePlayerState_TryToHit ));
        intToState.Add((ushort)57                  , typeof( GamePlayerState_TutorialChase ));
        intToState.Add((ushort)58                  , typeof( GamePlayerState_TutorialDribbling ));
        intToState.Add((ushort)59                  , typeof( GamePlayerState_TutorialKick ));
        intToState.Add((ushort)60                  , typeof( GamePlayerState_WaitAirBall ));
        intToState.Add((ushort)61                  , typeof( GamePlayerState_WaitAndRecive ));
        intToState.Add((ushort)62                  , typeof( GamePlayerState_WaitAnimation ));
        // Second pass over the same states in the same order. Each line here must repeat a line
        // above with key and value swapped, for example GamePlayerState_HelpAtack and 27.
        stateToInt = new Dictionary<Type, ushort>();
        stateToInt.Add(typeof( GamePlayerState_AfterShooting )                   , (ushort)0);
        stateToInt.Add(typeof( GamePlayerState_AfterShot )                   , (ushort)1);
        stateToInt.Add(typeof( GamePlayerState_Auto )                   , (ushort)2);
        stateToInt.Add(typeof( GamePlayerState_AutoAttack )                   , (ushort)3);
        stateToInt.Add(typeof( GamePlayerState_AutoAttack_Corner )                   , (ushort)4);
        stateToInt.Add(typeof( GamePlayerState_AutoAttack_Defender )                   , (ushort)5);
        stateToInt.Add(typeof( GamePlayerState_AutoDefense )                   , (ushort)6);
        stateToInt.Add(typeof( GamePlayerState_AutoDefenseBlock )                   , (ushort)7);
        stateToInt.Add(typeof( GamePlayerState_AutoDefenseGoalKeeper )                   , (ushort)8);
        stateToInt.Add(typeof( GamePlayerState_AutoDefense_Corner )                   , (ushort)9);
        stateToInt.Add(typeof( GamePlayerState_Chase )                   , (ushort)10);
        stateToInt.Add(typeof( GamePlayerState_CornerKick )                   , (ushort)11);
        stateToInt.Add(typeof( GamePlayerState_CornerKickHuman )                   , (ushort)12);
        stateToInt.Add(typeof( GamePlayerState_DeepPass )                   , (ushort)13);
        stateToInt.Add(typeof( GamePlayerState_Dodge )                   , (ushort)14);
        stateToInt.Add(typeof( GamePlayerState_DodgeAir )                   , (ushort)15);
        stateToInt.Add(typeof( GamePlayerState_Dribbling )                   , (ushort)16);
        stateToInt.Add(typeof( GamePlayerState_DribblingSharpTurn )                   , (ushort)17);
        stateToInt.Add(typeof( GamePlayerState_DribblingUTurn )                   , (ushort)18);
        stateToInt.Add(typeof( GamePlayerState_FreeKick )                   , (ushort)19);
        stateToInt.Add(typeof( GamePlayerState_GoalCheer )                   , (ushort)20);
        stateToInt.Add(typeof( GamePlayerState_GoalkeeperAnticipate )                   , (ushort)21);
        stateToInt.Add(typeof( GamePlayerState_GoalKeeperGrabbing )                   , (ushort)22);
        stateToInt.Add(typeof( GamePlayerState_GoDefenseNode )                   , (ushort)23);
        stateToInt.Add(typeof( GamePlayerState_GoForwardAWhile )                   , (ushort)24);
        stateToInt.Add(typeof( GamePlayerState_GoToBallAWhile )                   , (ushort)25);
        stateToInt.Add(typeof( GamePlayerState_GoToPosition )                   , (ushort)26);
        stateToInt.Add(typeof( GamePlayerState_HelpAtack )                   , (ushort)27);
        stateToInt.Add(typeof( GamePlayerState_Hit )                   , (ushort)28);
        stateToInt.Add(typeof( GamePlayerState_Iddle )                   , (ushort)29);
        stateToInt.Add(typeof( GamePlayerState_Kicking )                   , (ushort)30);
        stateToInt.Add(typeof( GamePlayerState_KickOff )                   , (ushort)31);
        stateToInt.Add(typeof( GamePlayerState_Lateral )                   , (ushort)32);
        stateToInt.Add(typeof( GamePlayerState_Lobbing )                   , (ushort)33);
        stateToInt.Add(typeof( GamePlayerState_LooseBallPenalty )                   , (ushort)34);
        stateToInt.Add(typeof( GamePlayerState_LooseBallStrike )                   , (ushort)35);
        stateToInt.Add(typeof( GamePlayerState_LooseCorner )                   , (ushort)36);
        stateToInt.Add(typeof( GamePlayerState_LooseDeepPass )                   , (ushort)37);
        stateToInt.Add(typeof( GamePlayerState_LooseLobbing )                   , (ushort)38);
        stateToInt.Add(typeof( GamePlayerState_LoosePassing )                   , (ushort)39);
        stateToInt.Add(typeof( GamePlayerState_Passing )                   , (ushort)40);
        stateToInt.Add(typeof( GamePlayerState_Passing_KickOff )                   , (ushort)41);
        stateToInt.Add(typeof( GamePlayerState_PenaltyDefense )                   , (ushort)42);
        stateToInt.Add(typeof( GamePlayerState_PenaltyKick )                   , (ushort)43);
        stateToInt.Add(typeof( GamePlayerState_PlayerControlled )                   , (ushort)44);
        stateToInt.Add(typeof( GamePlayerState_PlayerControlled_Lateral )                   , (ushort)45);
        stateToInt.Add(typeof( GamePlayerState_RecivePass )                   , (ushort)46);
        stateToInt.Add(typeof( GamePlayerState_Saving )                   , (ushort)47);
        stateToInt.Add(typeof( GamePlayerState_SavingPenalties )                   , (ushort)48);
        stateToInt.Add(typeof( GamePlayerState_Shooting )                   , (ushort)49);
        stateToInt.Add(typeof( GamePlayerState_ShootingArea )                   , (ushort)50);
        stateToInt.Add(typeof( GamePlayerState_SlideTackling )                   , (ushort)51);
        stateToInt.Add(typeof( GamePlayerState_StayAWhile )                   , (ushort)52);
        stateToInt.Add(typeof( GamePlayerState_Tackle )                   , (ushort)53);
        stateToInt.Add(typeof( GamePlayerState_Tackling )                   , (ushort)54);
        stateToInt.Add(typeof( GamePlayerState_ThrowGoalKeeper )                   , (ushort)55);
        stateToInt.Add(typeof( GamePlayerState_TryToHit )                   , (ushort)56);
        stateToInt.Add(typeof( GamePlayerState_TutorialChase )                   , (ushort)57);
        stateToInt.Add(typeof( GamePlayerState_TutorialDribbling )                   , (ushort)58);
        stateToInt.Add(typeof( GamePlayerState_TutorialKick )                   , (ushort)59);
        stateToInt.Add(typeof( GamePlayerState_WaitAirBall )                   , (ushort)60);
        stateToInt.Add(typeof( GamePlayerState_WaitAndRecive )                   , (ushort)61);
        // Last entry: 62 is the highest code, so each table holds 63 entries. The ushort key
        // leaves room for codes up to 65535.
        stateToInt.Add(typeof( GamePlayerState_WaitAnimation )                   , (ushort)62);
    }

    /// <summary>
    /// Returns the Type registered for code n, or null when n is outside 0 to 62, because
    /// TryGetValue sets its out argument to default on a miss. Example: GetState(16) gives
    /// typeof(GamePlayerState_Dribbling), while GetState(63) gives null, so check the result before
    /// building a state from it.
    /// </summary>
    public Type GetState( ushort n )
    {
        Type t;
        // The bool result is ignored; a miss shows only as t being null.
        intToState.TryGetValue(n, out t);
        return t;
    }

    /// <summary>
    /// Returns the code for type t, for example 49 for typeof(GamePlayerState_Shooting). An
    /// unregistered type yields 0, the default ushort, which is also the code of
    /// GamePlayerState_AfterShooting, so the value alone does not show whether t was found. A null
    /// t makes Dictionary.TryGetValue throw ArgumentNullException. The lookup matches the exact
    /// Type, so a subclass of a registered state has no code unless it gets its own entry.
    /// </summary>
    public ushort GetNumber( Type t )
    {
        ushort n;
        // As in GetState, the found flag is dropped, and n is 0 on a miss.
        stateToInt.TryGetValue(t, out n);
        return n;
    }

}
