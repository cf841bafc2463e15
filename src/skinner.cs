/*
 * Dresses a rigged player model at runtime. A setup method finds fixed node paths under the
 * model's "T-Pose_player(Clone)" child and gathers the nose, hair, head accessory and wristband
 * parts into arrays. It keeps the chosen entries, destroys or hides the rest, tints skin and hair
 * from the color palettes, and puts kit, outfit, shoe, number and face textures on the shirt and
 * body meshes. Player data and kit textures come from the match data singleton's home or away
 * country, from a country passed in, or from random picks; setColores builds the palettes once
 * from inspector materials, and each setup calls it before using them. The part arrays and the
 * piel and camiseta fields are shared state: the Plus/Minus editor methods, the activate helpers
 * and the two color setters work only after a setup method has filled them.
 */
using System;
using UnityEngine;

/// <summary>
/// InitialTeamSelect and initialSetupCustom treat transform.parent as the player root.
/// setupMainMenu treats this object itself as the root, and InitialSetup and InitialSetupRand take
/// the root as an argument, so where this component sits in the hierarchy decides which calls fit.
/// </summary>
public class skinner : MonoBehaviour
{
    /// <summary>
    /// Every Transform under the HAIR node, inactive ones included, with the HAIR node itself at
    /// index 0. The hair values in player data (pelo to pelo4) are positions in this array, counted
    /// over all descendants and not just direct children.
    /// </summary>
    UnityEngine.Transform[] pelos;
    /// <summary>
    /// Read-only alias of accessories, used by SetAllHairtoColor, activateAcc and the accessory
    /// Plus/Minus methods; it reads whatever the last non-keeper setup stored.
    /// </summary>
    UnityEngine.Transform[] accesorios { get { return accessories; } }
    /// <summary>
    /// Nose parts under the NOSE node, with NOSE itself at index 0; every setup keeps index 0
    /// active so the chosen nose sits under an active parent.
    /// </summary>
    UnityEngine.Transform[] narices;
    /// <summary>
    /// Head accessory parts under HeadTop_End/ACCESSORY, with that node at index 0. It is filled
    /// only when the player's GamePlayer index is not 0, so for index 0 it keeps what an earlier
    /// call stored, or stays null if none did.
    /// </summary>
    UnityEngine.Transform[] accessories;
    /// <summary>
    /// Left forearm accessory parts, container at index 0. Every loop over wristbands uses this
    /// array's length to index wristbandright too, so the right list must be at least as long as
    /// this one.
    /// </summary>
    UnityEngine.Transform[] wristbandleft;
    /// <summary>
    /// Right forearm accessory parts, container at index 0, walked in step with wristbandleft by
    /// position.
    /// </summary>
    UnityEngine.Transform[] wristbandright;
    /// <summary>
    /// Skin palette copied from matsPiel by setColores in the same order; a player's piel value is
    /// an index into it.
    /// </summary>
    UnityEngine.Color[] coloresPiel;
    /// <summary>
    /// Materials whose colors become the skin palette; their order fixes which color each piel
    /// value means.
    /// </summary>
    [SerializeField]
    Material[] matsPiel;
    /// <summary>
    /// Hair palette copied from matsPelo by setColores; a player's colorPelo value is an index into
    /// it.
    /// </summary>
    UnityEngine.Color[] coloresPelo;
    [SerializeField]
    Material[] matsPelo;
    [SerializeField]
    Texture camisetaRef;
    /// <summary>
    /// Face textures put on the body mesh's first material, chosen by the player's cara value, the
    /// face buttons or a random pick; every value used must be below caras.Length.
    /// </summary>
    [SerializeField]
    Texture[] caras;
    /// <summary>
    /// Textures for the shirt mesh's third material slot, chosen 1-based by the snicker argument,
    /// so snicker 1 uses element 0.
    /// </summary>
    [SerializeField]
    Texture[] snickers;
    /// <summary>
    /// Textures for the body mesh's second material. Accessory values 0 to 15 map to fixed elements
    /// up to index 15, so the array needs at least 16 entries for all of them to work.
    /// </summary>
    [SerializeField]
    Texture[] outfits;
    /// <summary>
    /// Material put into the shirt mesh's third slot when snicker is above 0, before its texture is
    /// swapped.
    /// </summary>
    [SerializeField]
    Material snickerMaterial;
    /// <summary>
    /// When true, unchosen parts are destroyed and no later call can show them again. When false
    /// they are only deactivated and stay usable by the activate helpers. InitialSetupRand destroys
    /// unchosen nose and hair parts whatever this says.
    /// </summary>
    [SerializeField]
    bool destroyParts = true;

    /// <summary>
    /// Body mesh object (polySurface61), assigned at the end of InitialSetup, initialSetupCustom
    /// and InitialSetupRand. SetSkintoColor and activateCara need it set first.
    /// </summary>
    GameObject piel;
    /// <summary>
    /// Holds the shirt mesh (polySurface191) while kit and number are applied, then is reassigned
    /// to the body mesh at the end of each match setup. activateCamiseta and the number buttons act
    /// on whatever it holds at that point.
    /// </summary>
    GameObject camiseta;

    /// <summary>
    /// Set once the palettes are built, so setColores copies the material colors only once per
    /// component.
    /// </summary>
    bool ColorIsSet;

    /// <summary>
    /// Current selection for the hair buttons; like the other editor indices it starts at 0, which
    /// selects only the container entry.
    /// </summary>
    int peloIndex;
    int accIndex;
    int narizIndex;
    int colorIndex;
    int camisetaIndex;
    int caraIndex;
    /// <summary>
    /// Number shown by the number buttons and FullRandom, kept apart from the player data's
    /// numeroCamiseta used during setup.
    /// </summary>
    int nroCamiseta;

    /// <summary>
    /// Material for the shirt's second slot on home outfield players; initialSetupCustom uses it
    /// for every outfield player.
    /// </summary>
    public Material homeNumMaterial;
    /// <summary>
    /// Material for the shirt's second slot on away outfield players in InitialSetup.
    /// </summary>
    public Material awayNumMaterial;

    /// <summary>
    /// Builds the palettes early. The setup methods call setColores again, but ColorIsSet turns
    /// those calls into no-ops, so a setup that runs before Start still finds the palettes.
    /// </summary>
    void Start()
    {

        setColores();
    }






    // Update is called once per frame
    void Update()
    {


    }
    /// <summary>
    /// Returns its argument unchanged, so InitialTeamSelect passes team straight through: 0 picks
    /// the home team, any other value the away team.
    /// </summary>
    internal int ConvertTeam(int original)
    {
        int result;
        result = original;
        return result;
    }
    /// <summary>
    /// Uses this object's parent as the player root and forwards team, shirt choice, keeper shirt
    /// choice, shoe and accessory to InitialSetup with the same defaults of 0.
    /// </summary>
    public void InitialTeamSelect(int team, int camiseta = 0, int camArquero = 0, int snicker = 0, int accessory = 0)
    {


        InitialSetup(this.transform.parent, ConvertTeam(team), camiseta, camArquero, snicker, accessory);


    }

    /// <summary>
    /// Dresses one match player in order: skin tint, nose, hair, then either outfit, accessories
    /// and outfield kit (GamePlayer index not 0) or keeper kit (index 0), then shirt number and
    /// face. camiseta points at the shirt for the kit and number steps and is only moved to the
    /// body afterwards, so the number must be set before the face step. The root must carry a
    /// GamePlayer and every fixed child path, because Transform.Find returns null for a missing
    /// path and the chained calls then throw.
    /// </summary>
    public void InitialSetup(UnityEngine.Transform player, int team, int numCamiseta = 0, int camArquero = 0, int snicker = 0, int accessory = 0)
    {
        // The palettes must exist before cp is used as an index below.
        setColores();

        int n;
        int p;
        int p2;
        int p3;
        ScriptableCountry.Jugador jugadorActual;

        // Team 0 reads the home country's player list and every other value reads the away list.
        // The GamePlayer index must be a valid position in that list.
        if (team == 0)
        {
            jugadorActual = Singleton<matchData>.Instance.homeTeam.country.jugador[player.GetComponent<GamePlayer>().GetIndex()];

        }
        else
        {
            jugadorActual = Singleton<matchData>.Instance.awayTeam.country.jugador[player.GetComponent<GamePlayer>().GetIndex()];

        }

        // cp holds the skin color index here and is reused for the hair color index further down.
        int cp = jugadorActual.piel;
        // Renderer.materials hands back per-renderer instances, so the tint changes only this
        // player and not the shared material asset. The same color goes into the base and both
        // shade color properties so lit and shaded areas match.
        player.Find("T-Pose_player(Clone)/polySurface61/").gameObject.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_BaseColor", coloresPiel[cp]);
        player.Find("T-Pose_player(Clone)/polySurface61/").gameObject.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_1st_ShadeColor", coloresPiel[cp]);
        player.Find("T-Pose_player(Clone)/polySurface61/").gameObject.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_2nd_ShadeColor", coloresPiel[cp]);
        // Passing true makes GetComponentsInChildren include inactive objects and return the NOSE
        // node first, so positions match the data even when parts were hidden by an earlier call.
        narices = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/NOSE/").GetComponentsInChildren<UnityEngine.Transform>(true);
        pelos = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/HAIR/").GetComponentsInChildren<UnityEngine.Transform>(true);

        // Index 0 is handled as the keeper everywhere in this method. No head accessories or
        // wristbands are looked up, and the outfit, accessory and outfield kit steps are skipped
        // for it.
        if (player.GetComponent<GamePlayer>().GetIndex() != 0)
        {
            accessories = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/ACCESSORY/").GetComponentsInChildren<UnityEngine.Transform>(true);
            wristbandleft = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:LeftShoulder/mixamorig:LeftArm/mixamorig:LeftForeArm/ACCESSORY/").GetComponentsInChildren<UnityEngine.Transform>(true);
            wristbandright = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/ACCESSORY/").GetComponentsInChildren<UnityEngine.Transform>(true);
        }



        // An index of 0, or one past the last entry, matches only the container, so no nose part
        // stays visible.
        n = jugadorActual.nariz;

        // Unity's Destroy takes effect at the end of the frame, and the loop runs over this array
        // rather than the live hierarchy, so removing parts inside the loop does not disturb the
        // iteration.
        foreach (UnityEngine.Transform t in narices)
        {


            // The container at 0 always stays. Example: with NOSE plus three noses (length 4) and
            // nariz 2, entries 0 and 2 are kept and entries 1 and 3 are destroyed or hidden.
            if (n == Array.IndexOf(narices, t) || Array.IndexOf(narices, t) == 0)
            {
                t.gameObject.SetActive(true);

                // Only the chosen nose is tinted, so it needs a MeshRenderer; the container is
                // activated but left alone.
                if (Array.IndexOf(narices, t) != 0)
                {
                    t.gameObject.GetComponent<MeshRenderer>().materials[0].SetColor("_BaseColor", coloresPiel[cp]);
                    t.gameObject.GetComponent<MeshRenderer>().materials[0].SetColor("_1st_ShadeColor", coloresPiel[cp]);
                    t.gameObject.GetComponent<MeshRenderer>().materials[0].SetColor("_2nd_ShadeColor", coloresPiel[cp]);
                }
            }
            else
            {
                if (destroyParts)
                {
                    Destroy(t.gameObject);
                }
                else
                {
                    t.gameObject.SetActive(false);
                }


            }
        }

        // Up to four hair entries can be kept at once. Example: pelo 2, pelo2 7, pelo3 0, pelo4 0
        // keeps entries 0, 2 and 7; a value of 0 adds nothing beyond the container.
        n = jugadorActual.pelo;
        p = jugadorActual.pelo2;
        p2 = jugadorActual.pelo3;
        p3 = jugadorActual.pelo4;

        // From here cp indexes the hair palette instead of the skin palette.
        cp = jugadorActual.colorPelo;
        foreach (UnityEngine.Transform t in pelos)
        {
            if (n == Array.IndexOf(pelos, t) || p == Array.IndexOf(pelos, t) || p2 == Array.IndexOf(pelos, t) || p3 == Array.IndexOf(pelos, t) || Array.IndexOf(pelos, t) == 0)
            {
                t.gameObject.SetActive(true);

                // Hair entries may be skinned or static meshes. Unity objects convert to false
                // when the component is missing, so an entry with neither renderer, such as the
                // container, is only activated.
                if (t.GetComponent<SkinnedMeshRenderer>())
                {
                    t.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_BaseColor", coloresPelo[cp]);
                    t.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_1st_ShadeColor", coloresPelo[cp]);
                    t.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_2nd_ShadeColor", coloresPelo[cp]);
                }
                else if (t.GetComponent<MeshRenderer>())
                {
                    t.GetComponent<MeshRenderer>().materials[0].SetColor("_BaseColor", coloresPelo[cp]);
                    t.GetComponent<MeshRenderer>().materials[0].SetColor("_1st_ShadeColor", coloresPelo[cp]);
                    t.GetComponent<MeshRenderer>().materials[0].SetColor("_2nd_ShadeColor", coloresPelo[cp]);
                }
            }
            else
            {
                if (destroyParts)
                {
                    Destroy(t.gameObject);
                }
                else
                {
                    t.gameObject.SetActive(false);
                }

            }
        }
        // Outfit and accessory step, skipped for the keeper; accessories and both wristband lists
        // were filled above under the same check.
        if (player.GetComponent<GamePlayer>().GetIndex() != 0)
        {
            // The body mesh: its second material carries the outfit texture picked by the
            // accessory value.
            var cosa = player.Find("T-Pose_player(Clone)/polySurface61/").gameObject;
            // Accessory 0 uses outfits[0] and keeps no head accessory or wristband, only the
            // containers, because every loop starts at 1. Values below 0 or above 15 match no
            // branch, so the outfit texture and the accessory parts are left as they were.
            if (accessory == 0)
            {
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[0];
                for (int i = 1; i < accessories.Length; i++)
                {

                    if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }

                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }

            }
            else if (accessory == 1)
            {
                // Accessory 1 uses outfits[3] and, like 0, keeps no head accessory or wristband.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[3];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 2)
            {
                // Accessory 2 uses outfits[11] and keeps head accessory 1.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[11];
                for (int i = 1; i < accessories.Length; i++)
                {
                    // Only the listed entry is made active; each other entry from 1 upwards is
                    // destroyed or hidden per destroyParts. A kept index at or beyond
                    // accessories.Length never matches, so nothing shows.
                    if (i == 1)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else
                    if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 3)
            {
                // Accessory 3 uses outfits[8] and is the one value that keeps two head
                // accessories, entries 5 and 7.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[8];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 5 || i == 7)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else
                    if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }

                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 4)
            {
                // Accessory 4 uses outfits[6] and keeps head accessory 3.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[6];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 3)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else
                    if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 5)
            {
                // Accessory 5 uses outfits[2] and keeps head accessory 2.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[2];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 2)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 6)
            {
                // Accessory 6 uses outfits[4] and keeps head accessory 6.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[4];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 6)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                       
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 7)
            {
                // Accessory 7 uses outfits[9], keeps head accessory 1 and wristband entry 1 on
                // both forearms.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[9];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 1)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    // Entry 1 on both arms is shown; every later wristband entry is removed or
                    // hidden on both sides.
                    if (i == 1)
                    {
                        wristbandleft[i].gameObject.SetActive(true);
                        wristbandright[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 8)
            {
                // Accessory 8 uses outfits[15], the highest outfit index, and keeps head accessory
                // 5.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[15];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 5)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 9)
            {
                // Accessory 9 uses outfits[13] and keeps head accessory 9, which needs at least
                // ten entries counting the container.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[13];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 9)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 10)
            {
                // Accessory 10 uses outfits[7] and keeps head accessory 7.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[7];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 7)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 11)
            {
                // Accessory 11 uses outfits[1], keeps head accessory 2, and shows a wristband on
                // the right forearm only.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[1];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 2)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    // For entry 1 the right band is shown while the left band at the same position
                    // is destroyed or hidden.
                    if (i == 1)
                    {
                        wristbandright[i].gameObject.SetActive(true);
                        if (destroyParts)
                        {

                            Destroy(wristbandleft[i].gameObject);
                        }
                        else
                        {
                            wristbandleft[i].gameObject.SetActive(false);
                        }
                    }
                    else if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 12)
            {
                
                // Accessory 12 uses outfits[14] and keeps head accessory 8.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[14];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 8)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 13)
            {
                // Accessory 13 uses outfits[5] and keeps the same parts as 7: head accessory 1 and
                // wristband 1 on both arms.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[5];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 1)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (i == 1)
                    {
                        wristbandleft[i].gameObject.SetActive(true);
                        wristbandright[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 14)
            {
                // Accessory 14 uses outfits[10] and keeps head accessory 4.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[10];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 4)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 15)
            {
                // Accessory 15 uses outfits[12] and keeps head accessory 7, the same part as 10
                // with a different outfit texture.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[12];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 7)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        // From here until the face step, camiseta is the shirt mesh.
        camiseta = player.Find("T-Pose_player(Clone)/polySurface191/").gameObject;
        if (player.GetComponent<GamePlayer>().GetIndex() != 0)
        {
            // Team 0 with shirt values 0 to 3 and team 1 with 0 to 2 pick a named texture. Every
            // other pair, such as team 1 with 3, team 0 with 4, or a team value other than 0 or 1,
            // falls to the final else and gets the away country's camisetaUpgrade2.
            if (team == 0 && numCamiseta == 0)
            {
                // One texture goes into the base map and both shade maps so the toon shading keeps
                // the kit pattern.
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.homeTeam.country.camiseta);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camiseta);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camiseta);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1] = homeNumMaterial;
                // The primary shirt uses the country's colorNumCamiseta for the number; the
                // alternate and upgrade shirts use colorNumCamisetaSuplente.
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1].color = Singleton<matchData>.Instance.homeTeam.country.colorNumCamiseta;
            }
            else if (team == 0 && numCamiseta == 1)
            {
                // Alternate home kit, with the alternate number color.
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.homeTeam.country.camisetaSuplente);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaSuplente);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaSuplente);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1] = homeNumMaterial;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1].color = Singleton<matchData>.Instance.homeTeam.country.colorNumCamisetaSuplente;
            }
            else if (team == 0 && numCamiseta == 2)
            {
                // Upgrade home kit; the upgrade kits reuse the alternate number color.
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.homeTeam.country.camisetaUpgrade);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaUpgrade);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaUpgrade);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1] = homeNumMaterial;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1].color = Singleton<matchData>.Instance.homeTeam.country.colorNumCamisetaSuplente;
            }
            else if (team == 0 && numCamiseta == 3)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.homeTeam.country.camisetaUpgrade2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaUpgrade2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaUpgrade2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1] = homeNumMaterial;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1].color = Singleton<matchData>.Instance.homeTeam.country.colorNumCamisetaSuplente;
            }
            else if (team == 1 && numCamiseta == 0)
            {
                // Away kits follow the same layout, with the away number material in the second
                // slot.
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.awayTeam.country.camiseta);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camiseta);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camiseta);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1] = awayNumMaterial;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1].color = Singleton<matchData>.Instance.awayTeam.country.colorNumCamiseta;
            }
            else if (team == 1 && numCamiseta == 1)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.awayTeam.country.camisetaSuplente);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaSuplente);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaSuplente);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1] = awayNumMaterial;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1].color = Singleton<matchData>.Instance.awayTeam.country.colorNumCamisetaSuplente;
            }
            else if (team == 1 && numCamiseta == 2)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.awayTeam.country.camisetaUpgrade);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaUpgrade);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaUpgrade);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1] = awayNumMaterial;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1].color = Singleton<matchData>.Instance.awayTeam.country.colorNumCamisetaSuplente;
            }
            else
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.awayTeam.country.camisetaUpgrade2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaUpgrade2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaUpgrade2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1] = awayNumMaterial;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1].color = Singleton<matchData>.Instance.awayTeam.country.colorNumCamisetaSuplente;
            }
            // Shoe step, run only for outfield players; the shirt mesh needs at least three
            // material slots.
            if (snicker > 0)
            {
                // The renderer's material list is changed as a whole: copy it, swap slot 2, and
                // assign the array back.
                Material[] theMaterials = camiseta.GetComponent<SkinnedMeshRenderer>().materials;
                theMaterials[2] = snickerMaterial;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials = theMaterials;
                // 1-based pick: snicker 1 uses snickers[0] and snicker 3 uses snickers[2], so
                // snicker must not exceed snickers.Length.
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[2].mainTexture = snickers[snicker - 1];
            }
            else
            {
                // Snicker 0 or below leaves slot 2 with no material.
                Material[] theMaterials = camiseta.GetComponent<SkinnedMeshRenderer>().materials;
                theMaterials[2] = null;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials = theMaterials;
            }
        }
        else
        {

            // Keeper kit: team 0 with camArquero 0 or 1 picks the home keeper textures, and team 1
            // with 0 picks the away first keeper. Every other pair, for example team 0 with
            // camArquero 2, gets the away camisetaArquero2. Number material and shoe slot are left
            // as they are.
            if (team == 0 && camArquero == 0)
            {

                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.homeTeam.country.camisetaArquero);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaArquero);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaArquero);
            }
            else if (team == 0 && camArquero == 1)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.homeTeam.country.camisetaArquero2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaArquero2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaArquero2);
            }
            else if (team == 1 && camArquero == 0)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.awayTeam.country.camisetaArquero);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaArquero);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaArquero);
            }
            else
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.awayTeam.country.camisetaArquero2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaArquero2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaArquero2);
            }
        }

        // Writes the player's shirt number through the shirt's AddTextToTexture; this must run
        // while camiseta still holds the shirt mesh.
        camiseta.GetComponent<AddTextToTexture>().SetText(jugadorActual.numeroCamiseta.ToString());
        // n is reused as the face index.
        n = jugadorActual.cara;

        // camiseta and piel now both refer to the body mesh, the object the editor buttons and
        // SetSkintoColor act on afterwards.
        camiseta = player.Find("T-Pose_player(Clone)/polySurface61/").gameObject;
        piel = camiseta;

        // The face goes onto the body's first material, which already carries the skin tint from
        // above; the tint sets color properties and this sets texture maps, so both stay in
        // effect.
        camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", caras[n]);
        camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", caras[n]);
        camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", caras[n]);
    }

    /// <summary>
    /// Same dressing as InitialSetup, but the player entry and all kit textures come from the given
    /// country and the root is this object's parent. There is no home or away split:
    /// homeNumMaterial is used for every outfield player.
    /// </summary>
    public void initialSetupCustom(ScriptableCountry country, int numCamiseta = 0, int camArquero = 0, int snicker = 0, int accessory = 0)
    {

        var player = this.transform.parent;

        // Palettes must be ready before cp indexes them.
        setColores();
        int n;
        int p;
        int p2;
        int p3;
        ScriptableCountry.Jugador jugadorActual;


        // The GamePlayer index picks the entry in the given country's list and must be within it.
        jugadorActual = country.jugador[player.GetComponent<GamePlayer>().GetIndex()];
        int cp = jugadorActual.piel;
        // Tints skin through per-renderer material instances, in the base and both shade color
        // properties.
        player.Find("T-Pose_player(Clone)/polySurface61/").gameObject.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_BaseColor", coloresPiel[cp]);
        player.Find("T-Pose_player(Clone)/polySurface61/").gameObject.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_1st_ShadeColor", coloresPiel[cp]);
        player.Find("T-Pose_player(Clone)/polySurface61/").gameObject.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_2nd_ShadeColor", coloresPiel[cp]);
        // With includeInactive true, positions stay stable across calls even after parts were
        // hidden.
        narices = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/NOSE/").GetComponentsInChildren<UnityEngine.Transform>(true);
        pelos = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/HAIR/").GetComponentsInChildren<UnityEngine.Transform>(true);

        // Index 0 is the keeper: its head accessory and wristband lists are not gathered, and the
        // later accessory and outfield kit steps are skipped.
        if (player.GetComponent<GamePlayer>().GetIndex() != 0)
        {
            accessories = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/ACCESSORY/").GetComponentsInChildren<UnityEngine.Transform>(true);
            wristbandleft = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:LeftShoulder/mixamorig:LeftArm/mixamorig:LeftForeArm/ACCESSORY/").GetComponentsInChildren<UnityEngine.Transform>(true);
            wristbandright = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/ACCESSORY/").GetComponentsInChildren<UnityEngine.Transform>(true);
        }


        n = jugadorActual.nariz;

        foreach (UnityEngine.Transform t in narices)
        {


            // Keeps the container and the chosen nose; an index of 0 leaves no nose part visible.
            if (n == Array.IndexOf(narices, t) || Array.IndexOf(narices, t) == 0)
            {
                t.gameObject.SetActive(true);

                // Only the chosen nose gets the skin color, so it needs a MeshRenderer.
                if (Array.IndexOf(narices, t) != 0)
                {
                    t.gameObject.GetComponent<MeshRenderer>().materials[0].SetColor("_BaseColor", coloresPiel[cp]);
                    t.gameObject.GetComponent<MeshRenderer>().materials[0].SetColor("_1st_ShadeColor", coloresPiel[cp]);
                    t.gameObject.GetComponent<MeshRenderer>().materials[0].SetColor("_2nd_ShadeColor", coloresPiel[cp]);
                }
            }
            else
            {
                if (destroyParts)
                {
                    Destroy(t.gameObject);
                }
                else
                {
                    t.gameObject.SetActive(false);
                }


            }
        }

        // Up to four hair entries stay visible together with the container; duplicate values
        // simply pick the same entry.
        n = jugadorActual.pelo;
        p = jugadorActual.pelo2;
        p2 = jugadorActual.pelo3;
        p3 = jugadorActual.pelo4;

        // cp switches from the skin palette to the hair palette.
        cp = jugadorActual.colorPelo;
        foreach (UnityEngine.Transform t in pelos)
        {
            if (n == Array.IndexOf(pelos, t) || p == Array.IndexOf(pelos, t) || p2 == Array.IndexOf(pelos, t) || p3 == Array.IndexOf(pelos, t) || Array.IndexOf(pelos, t) == 0)
            {
                t.gameObject.SetActive(true);

                // Entries with neither renderer, such as the container, are only activated.
                if (t.GetComponent<SkinnedMeshRenderer>())
                {
                    t.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_BaseColor", coloresPelo[cp]);
                    t.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_1st_ShadeColor", coloresPelo[cp]);
                    t.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_2nd_ShadeColor", coloresPelo[cp]);
                }
                else if (t.GetComponent<MeshRenderer>())
                {
                    t.GetComponent<MeshRenderer>().materials[0].SetColor("_BaseColor", coloresPelo[cp]);
                    t.GetComponent<MeshRenderer>().materials[0].SetColor("_1st_ShadeColor", coloresPelo[cp]);
                    t.GetComponent<MeshRenderer>().materials[0].SetColor("_2nd_ShadeColor", coloresPelo[cp]);
                }
            }
            else
            {
                if (destroyParts)
                {
                    Destroy(t.gameObject);
                }
                else
                {
                    t.gameObject.SetActive(false);
                }

            }
        }
        if (player.GetComponent<GamePlayer>().GetIndex() != 0)
        {
            // Body mesh whose second material takes the outfit texture.
            var cosa = player.Find("T-Pose_player(Clone)/polySurface61/").gameObject;
            // Same accessory table as InitialSetup: each value 0 to 15 sets one outfit texture and
            // keeps at most the listed entries; values outside that range change nothing.
            if (accessory == 0)
            {
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[0];
                for (int i = 1; i < accessories.Length; i++)
                {

                    if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }

                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }

            }
            else if (accessory == 1)
            {
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[3];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 2)
            {
                // Accessory 2: outfits[11] with head accessory 1.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[11];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 1)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else
                    if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 3)
            {
                // Accessory 3: outfits[8] with head accessories 5 and 7.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[8];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 5 || i == 7)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else
                    if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }

                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 4)
            {
                // Accessory 4: outfits[6] with head accessory 3.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[6];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 3)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else
                    if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 5)
            {
                // Accessory 5: outfits[2] with head accessory 2.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[2];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 2)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 6)
            {
                // Accessory 6: outfits[4] with head accessory 6.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[4];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 6)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {

                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 7)
            {
                // Accessory 7: outfits[9], head accessory 1, and wristband 1 on both arms.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[9];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 1)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (i == 1)
                    {
                        wristbandleft[i].gameObject.SetActive(true);
                        wristbandright[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 8)
            {
                // Accessory 8: outfits[15] with head accessory 5.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[15];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 5)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 9)
            {
                // Accessory 9: outfits[13] with head accessory 9.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[13];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 9)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 10)
            {
                // Accessory 10: outfits[7] with head accessory 7.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[7];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 7)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 11)
            {
                // Accessory 11: outfits[1], head accessory 2, and wristband 1 on the right arm
                // only.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[1];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 2)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    // The left band at position 1 is removed or hidden while the right one is
                    // shown.
                    if (i == 1)
                    {
                        wristbandright[i].gameObject.SetActive(true);
                        if (destroyParts)
                        {

                            Destroy(wristbandleft[i].gameObject);
                        }
                        else
                        {
                            wristbandleft[i].gameObject.SetActive(false);
                        }
                    }
                    else if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 12)
            {
                // Accessory 12: outfits[14] with head accessory 8.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[14];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 8)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 13)
            {
                // Accessory 13: outfits[5], head accessory 1, and both wristbands at position 1.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[5];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 1)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (i == 1)
                    {
                        wristbandleft[i].gameObject.SetActive(true);
                        wristbandright[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 14)
            {
                // Accessory 14: outfits[10] with head accessory 4.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[10];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 4)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (accessory == 15)
            {
                // Accessory 15: outfits[12] with head accessory 7.
                cosa.GetComponent<SkinnedMeshRenderer>().materials[1].mainTexture = outfits[12];
                for (int i = 1; i < accessories.Length; i++)
                {
                    if (i == 7)
                    {
                        accessories[i].gameObject.SetActive(true);
                    }
                    else if (destroyParts)
                    {
                        Destroy(accessories[i].gameObject);
                    }
                    else
                    {
                        accessories[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 1; i < wristbandleft.Length; i++)
                {
                    if (destroyParts)
                    {
                        Destroy(wristbandleft[i].gameObject);
                        Destroy(wristbandright[i].gameObject);
                    }
                    else
                    {
                        wristbandleft[i].gameObject.SetActive(false);
                        wristbandright[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        // camiseta holds the shirt mesh through the number step.
        camiseta = player.Find("T-Pose_player(Clone)/polySurface191/").gameObject;
        if (player.GetComponent<GamePlayer>().GetIndex() != 0)
        {
            // Shirt values 0, 1 and 2 pick primary, alternate and upgrade textures; any other
            // value, such as 3, 7 or -1, gets camisetaUpgrade2.
            if (numCamiseta == 0)
            {

                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", country.camiseta);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", country.camiseta);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", country.camiseta);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1] = homeNumMaterial;
                // The number color comes from the given country: primary color for shirt 0,
                // alternate color for all the others.
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1].color = country.colorNumCamiseta;
            }
            else if (numCamiseta == 1)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", country.camisetaSuplente);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", country.camisetaSuplente);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", country.camisetaSuplente);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1] = homeNumMaterial;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1].color = country.colorNumCamisetaSuplente;
            }
            else if (numCamiseta == 2)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", country.camisetaUpgrade);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", country.camisetaUpgrade);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", country.camisetaUpgrade);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1] = homeNumMaterial;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1].color = country.colorNumCamisetaSuplente;
            }
            else
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", country.camisetaUpgrade2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", country.camisetaUpgrade2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", country.camisetaUpgrade2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1] = homeNumMaterial;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[1].color = country.colorNumCamisetaSuplente;
            }
            // As in InitialSetup: snicker above 0 swaps in snickerMaterial with snickers[snicker -
            // 1], and 0 or below empties slot 2.
            if (snicker > 0)
            {
                // The whole material array is copied, edited and assigned back to change slot 2.
                Material[] theMaterials = camiseta.GetComponent<SkinnedMeshRenderer>().materials;
                theMaterials[2] = snickerMaterial;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials = theMaterials;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[2].mainTexture = snickers[snicker - 1];
            }
            else
            {
                Material[] theMaterials = camiseta.GetComponent<SkinnedMeshRenderer>().materials;
                theMaterials[2] = null;
                camiseta.GetComponent<SkinnedMeshRenderer>().materials = theMaterials;
            }
        }
        else
        {

            // Keeper kit: camArquero 0 gives the first keeper shirt and any other value the
            // second.
            if (camArquero == 0)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", country.camisetaArquero);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", country.camisetaArquero);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", country.camisetaArquero);
            }
            else
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", country.camisetaArquero2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", country.camisetaArquero2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", country.camisetaArquero2);
            }
        }

        // The number must be written before camiseta is moved to the body mesh below.
        camiseta.GetComponent<AddTextToTexture>().SetText(jugadorActual.numeroCamiseta.ToString());
        n = jugadorActual.cara;

        // From here camiseta and piel are the body mesh, which receives the face texture.
        camiseta = player.Find("T-Pose_player(Clone)/polySurface61/").gameObject;
        piel = camiseta;

        camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", caras[n]);
        camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", caras[n]);
        camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", caras[n]);
    }
    /// <summary>
    /// Lighter dressing for a menu model, with this object itself as the root. It applies skin
    /// tint, nose and hair from the given entry, but no accessories, kit, number or face. piel and
    /// camiseta are not set here, so SetSkintoColor, activateCara, activateCamiseta and the number
    /// buttons need one of the match setups first.
    /// </summary>
    public void setupMainMenu(ScriptableCountry.Jugador j)
    {
        var player = this.transform;

        // cp is read before setColores runs but only used as an index afterwards, once the palette
        // exists.
        int cp = j.piel;
        setColores();
        // Sets only the material's main color, not the base and shade color properties used in the
        // match setups.
        player.Find("T-Pose_player(Clone)/polySurface61/").gameObject.GetComponent<SkinnedMeshRenderer>().materials[0].color = coloresPiel[cp];
        // Both lists are refreshed for this root with includeInactive true, so positions line up
        // with the data.
        narices = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/NOSE/").GetComponentsInChildren<UnityEngine.Transform>(true);
        pelos = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/HAIR/").GetComponentsInChildren<UnityEngine.Transform>(true);

        int n = j.nariz;

        foreach (UnityEngine.Transform t in narices)
        {


            // The container at 0 always stays, plus the nose at position nariz.
            if (n == Array.IndexOf(narices, t) || Array.IndexOf(narices, t) == 0)
            {
                t.gameObject.SetActive(true);

                if (Array.IndexOf(narices, t) != 0)
                {
                    // Renderer.material returns this renderer's own instance of its first
                    // material, so only this nose is tinted.
                    t.gameObject.GetComponent<MeshRenderer>().material.SetColor("_BaseColor", coloresPiel[cp]);
                    t.gameObject.GetComponent<MeshRenderer>().material.SetColor("_1st_ShadeColor", coloresPiel[cp]);
                    t.gameObject.GetComponent<MeshRenderer>().material.SetColor("_2nd_ShadeColor", coloresPiel[cp]);
                }
            }
            else
            {
                if (destroyParts)
                {
                    Destroy(t.gameObject);
                }
                else
                {
                    t.gameObject.SetActive(false);
                }


            }
        }

        // Up to four hair positions stay visible, as in the match setups.
        n = j.pelo;
        int p = j.pelo2;
        int p2 = j.pelo3;
        int p3 = j.pelo4;

        // cp now indexes the hair palette.
        cp = j.colorPelo;
        foreach (UnityEngine.Transform t in pelos)
        {
            if (n == Array.IndexOf(pelos, t) || p == Array.IndexOf(pelos, t) || p2 == Array.IndexOf(pelos, t) || p3 == Array.IndexOf(pelos, t) || Array.IndexOf(pelos, t) == 0)
            {
                t.gameObject.SetActive(true);

                if (t.GetComponent<SkinnedMeshRenderer>())
                {
                    // Hair gets the main color only, on its first material.
                    t.GetComponent<SkinnedMeshRenderer>().materials[0].color = coloresPelo[cp];
                }
                else if (t.GetComponent<MeshRenderer>())
                {
                    t.GetComponent<MeshRenderer>().materials[0].color = coloresPelo[cp];
                }
            }
            else
            {
                if (destroyParts)
                {
                    Destroy(t.gameObject);
                }
                else
                {
                    t.gameObject.SetActive(false);
                }

            }
        }
    }

    /// <summary>
    /// Random look for a match player. The player entry supplies only the shirt number; skin, nose,
    /// hair, hair color and face are drawn at random. All head accessories and wristbands are
    /// removed, and the kit follows InitialSetup's choice table without touching the number
    /// material or shoe slot.
    /// </summary>
    public void InitialSetupRand(UnityEngine.Transform player, int team, int numCamiseta = 0, int camArquero = 0)
    {



        // Palettes are needed for the random index ranges and lookups below.
        setColores();

        int n;
        int p;
        ScriptableCountry.Jugador jugadorActual;
        // Team 0 reads the home list and any other value the away list; only numeroCamiseta is
        // taken from the entry.
        if (team == 0)
        {
            jugadorActual = Singleton<matchData>.Instance.homeTeam.country.jugador[player.GetComponent<GamePlayer>().GetIndex()];

        }
        else
        {
            jugadorActual = Singleton<matchData>.Instance.awayTeam.country.jugador[player.GetComponent<GamePlayer>().GetIndex()];

        }

        // Random.Range with ints excludes the upper bound, so cp runs from 0 to Length - 2; with 5
        // skin colors it is 0 to 3.
        int cp = UnityEngine.Random.Range(0, coloresPiel.Length - 1);
        // Only the base and first shade colors are set on the body here.
        player.Find("T-Pose_player(Clone)/polySurface61/").gameObject.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_BaseColor", coloresPiel[cp]);
        player.Find("T-Pose_player(Clone)/polySurface61/").gameObject.GetComponent<SkinnedMeshRenderer>().materials[0].SetColor("_1st_ShadeColor", coloresPiel[cp]);
        // Without includeInactive, inactive parts are left out, so positions count only parts that
        // are currently active.
        narices = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/NOSE/").GetComponentsInChildren<UnityEngine.Transform>();
        pelos = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/HAIR/").GetComponentsInChildren<UnityEngine.Transform>();





        // Upper bound exclusive and lower bound 1, so a real nose is always chosen: with 4 entries
        // n is 1, 2 or 3.
        n = UnityEngine.Random.Range(1, narices.Length);

        foreach (UnityEngine.Transform t in narices)
        {


            if (n == Array.IndexOf(narices, t) || Array.IndexOf(narices, t) == 0)
            {
                t.gameObject.SetActive(true);

                if (Array.IndexOf(narices, t) != 0)
                {
                    t.gameObject.GetComponent<MeshRenderer>().material.SetColor("_BaseColor", coloresPiel[cp]);
                    t.gameObject.GetComponent<MeshRenderer>().material.SetColor("_1st_ShadeColor", coloresPiel[cp]);
                    t.gameObject.GetComponent<MeshRenderer>().material.SetColor("_2nd_ShadeColor", coloresPiel[cp]);
                }
            }
            else
            {
                // Unchosen noses are always destroyed here, whatever destroyParts says.
                Destroy(t.gameObject);
            }
        }

        // n draws from 1 to 4 and p from 6 to Length - 2, so two hair parts are kept; with 10
        // entries p is 6, 7 or 8.
        n = UnityEngine.Random.Range(1, 5);
        p = UnityEngine.Random.Range(6, pelos.Length - 1);

        // Hair color from 0 to Length - 2 of the hair palette.
        cp = UnityEngine.Random.Range(0, coloresPelo.Length - 1);
        foreach (UnityEngine.Transform t in pelos)
        {
            // Keeps the container, entry n and entry p.
            if (n == Array.IndexOf(pelos, t) || p == Array.IndexOf(pelos, t) || Array.IndexOf(pelos, t) == 0)
            {
                t.gameObject.SetActive(true);

                if (t.GetComponent<SkinnedMeshRenderer>())
                {
                    t.GetComponent<SkinnedMeshRenderer>().materials[0].color = coloresPelo[cp];
                }
                else if (t.GetComponent<MeshRenderer>())
                {
                    t.GetComponent<MeshRenderer>().materials[0].color = coloresPelo[cp];
                }
            }
            else
            {
                // Unchosen hair parts are always destroyed here.
                Destroy(t.gameObject);
            }
        }

        // Relies on accessories and both wristband lists having been filled by an earlier setup
        // call on this component.
        for (int i = 0; i < accessories.Length; i++)
        {
            // The loop starts at 0, so the ACCESSORY container itself is removed or hidden as
            // well, unlike the other setups, which keep index 0. This runs for keepers too.
            if (destroyParts)
            {
                Destroy(accessories[i].gameObject);
            }
            else
            {
                accessories[i].gameObject.SetActive(false);
            }
        }
        // The same applies to both forearm containers; the right list is indexed with the left
        // list's length.
        for (int i = 0; i < wristbandleft.Length; i++)
        {
            if (destroyParts)
            {
                Destroy(wristbandleft[i].gameObject);
                Destroy(wristbandright[i].gameObject);
            }
            else
            {
                wristbandleft[i].gameObject.SetActive(false);
                wristbandright[i].gameObject.SetActive(false);
            }
        }


        // camiseta holds the shirt mesh until the number step.
        camiseta = player.Find("T-Pose_player(Clone)/polySurface191/").gameObject;
        // The outfield kit is used when the index is not 0, or when index 0's GamePlayer is not
        // active and enabled; only an active, enabled GamePlayer at index 0 gets the keeper kit.
        if (player.GetComponent<GamePlayer>().GetIndex() != 0 || !player.GetComponent<GamePlayer>().isActiveAndEnabled)
        {
            // Same pairs as InitialSetup: team 0 with 0 to 3 and team 1 with 0 to 2 pick named
            // textures, and every other pair falls to the away camisetaUpgrade2. Only the three
            // texture maps change.
            if (team == 0 && numCamiseta == 0)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.homeTeam.country.camiseta);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camiseta);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camiseta);
            }
            else if (team == 0 && numCamiseta == 1)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.homeTeam.country.camisetaSuplente);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaSuplente);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaSuplente);
            }
            else if (team == 0 && numCamiseta == 2)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.homeTeam.country.camisetaUpgrade);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaUpgrade);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaUpgrade);
            }
            else if (team == 0 && numCamiseta == 3)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.homeTeam.country.camisetaUpgrade2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaUpgrade2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaUpgrade2);
            }
            else if (team == 1 && numCamiseta == 0)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.awayTeam.country.camiseta);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camiseta);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camiseta);
            }
            else if (team == 1 && numCamiseta == 1)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.awayTeam.country.camisetaSuplente);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaSuplente);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaSuplente);
            }
            else if (team == 1 && numCamiseta == 2)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.awayTeam.country.camisetaUpgrade);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaUpgrade);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaUpgrade);
            }
            else
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.awayTeam.country.camisetaUpgrade2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaUpgrade2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaUpgrade2);
            }
        }
        else
        {

            // Keeper pairs as in InitialSetup; anything other than the first three pairs gets the
            // away camisetaArquero2.
            if (team == 0 && camArquero == 0)
            {

                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.homeTeam.country.camisetaArquero);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaArquero);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaArquero);
            }
            else if (team == 0 && camArquero == 1)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.homeTeam.country.camisetaArquero2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaArquero2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.homeTeam.country.camisetaArquero2);
            }
            else if (team == 1 && camArquero == 0)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.awayTeam.country.camisetaArquero);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaArquero);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaArquero);
            }
            else
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", Singleton<matchData>.Instance.awayTeam.country.camisetaArquero2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaArquero2);
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", Singleton<matchData>.Instance.awayTeam.country.camisetaArquero2);
            }
        }

        // The number comes from the player entry even though the look is random, and is written
        // before camiseta moves to the body.
        camiseta.GetComponent<AddTextToTexture>().SetText(jugadorActual.numeroCamiseta.ToString());
        // Face index from 0 to Length - 2, because the upper bound is exclusive.
        n = UnityEngine.Random.Range(0, caras.Length - 1);

        // camiseta and piel become the body mesh, which receives the face.
        camiseta = player.Find("T-Pose_player(Clone)/polySurface61/").gameObject;
        piel = camiseta;

        camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_BaseMap", caras[n]);
        camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_1st_ShadeMap", caras[n]);
        camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].SetTexture("_2nd_ShadeMap", caras[n]);
    }
    /// <summary>
    /// Tints every hair entry and every head accessory entry with c through Renderer.material, the
    /// per-renderer instance of the first material, without any palette lookup. An entry without a
    /// MeshRenderer is treated as having a SkinnedMeshRenderer, so every entry, the containers at
    /// index 0 included, must carry one of the two. Needs pelos and accessories filled by an
    /// earlier non-keeper setup.
    /// </summary>
    public void SetAllHairtoColor(UnityEngine.Color c)
    {

        Debug.Log("AAAA");
        foreach (UnityEngine.Transform t in pelos)
        {
            Debug.Log("we " + t + " " + c);
            if (t.GetComponent<MeshRenderer>() != null)
            {

                t.GetComponent<MeshRenderer>().material.color = c;
            }
            else
            {
                t.GetComponent<SkinnedMeshRenderer>().material.color = c;
            }

        }
        // Head accessories share the hair color.
        foreach (UnityEngine.Transform t in accesorios)
        {

            if (t.GetComponent<MeshRenderer>() != null)
            {

                t.GetComponent<MeshRenderer>().material.color = c;
            }
            else
            {
                t.GetComponent<SkinnedMeshRenderer>().material.color = c;
            }

        }
    }
    /// <summary>
    /// Tints the body and every nose entry with c as the main color, leaving the shade color
    /// properties as they were. piel is set only by the three match setups, and every nose entry,
    /// the NOSE container included, must carry a MeshRenderer.
    /// </summary>
    public void SetSkintoColor(UnityEngine.Color c)
    {
        piel.GetComponent<SkinnedMeshRenderer>().material.color = c;
        foreach (UnityEngine.Transform t in narices)
        {
            Debug.Log("we " + t + " " + c);
            t.GetComponent<MeshRenderer>().material.color = c;


        }
    }
    /// <summary>
    /// Shows the entry at index and the container at 0, so only one part is visible.
    /// </summary>
    void activateHair(int index)
    {
        // Example: index 3 with 6 entries leaves 0 and 3 active and 1, 2, 4 and 5 inactive. Index
        // 0, or one beyond the last entry, leaves only the container. This works over entries that
        // were hidden rather than destroyed.
        for (int i = 0; i < pelos.Length; i++)
        {
            pelos[i].gameObject.SetActive(i == index || i == 0);

        }
    }


    /// <summary>
    /// Same rule for the head accessory list: the chosen position and the container stay active and
    /// every other entry is deactivated.
    /// </summary>
    void activateAcc(int index)
    {
        for (int i = 0; i < accesorios.Length; i++)
        {
            accesorios[i].gameObject.SetActive(i == index || i == 0);

        }
    }
    /// <summary>
    /// Same rule for the nose list: the chosen position and the NOSE container stay active.
    /// </summary>
    void activateNariz(int index)
    {
        for (int i = 0; i < narices.Length; i++)
        {
            narices[i].gameObject.SetActive(i == index || i == 0);

        }
    }

    /// <summary>
    /// Index 0 shows the home country's primary shirt and any other index the away country's
    /// primary shirt, as the main texture of the first material on whatever camiseta holds.
    /// </summary>
    void activateCamiseta(int index)
    {

        if (index == 0)
        {
            camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Singleton<matchData>.Instance.homeTeam.country.camiseta;

        }
        else
        {
            camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Singleton<matchData>.Instance.awayTeam.country.camiseta;

        }
    }
    /// <summary>
    /// Sets the face as the main texture of the body's first material; index must be below
    /// caras.Length and piel must already be set.
    /// </summary>
    void activateCara(int index)
    {

        piel.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = caras[index];

    }


    /// <summary>
    /// Copies the inspector material colors into the palettes the first time it runs, sizing each
    /// palette to its material array so that index i always means material i; later calls return at
    /// once.
    /// </summary>
    void setColores()
    {
        if (!ColorIsSet)
        {

            // Material.color reads the material's main color property at the time of this first
            // call; later changes to those materials are not picked up.
            coloresPiel = new UnityEngine.Color[matsPiel.Length];
            coloresPelo = new UnityEngine.Color[matsPelo.Length];
            for (int i = 0; i < coloresPiel.Length; i++)
            {

                NewMethod(i);
            }
            for (int i = 0; i < coloresPelo.Length; i++)
            {

                coloresPelo[i] = matsPelo[i].color;
            }
            ColorIsSet = true;
        }

    }

    /// <summary>
    /// Copies the color of skin material i into palette slot i; setColores calls it once for each
    /// index.
    /// </summary>
    void NewMethod(int i)
    {
        coloresPiel[i] = matsPiel[i].color;
    }



    /// <summary>
    /// Wraps forward: with 6 entries, index 5 becomes 0, which shows only the container.
    /// </summary>
    public void PlusOnePelo()
    {


        peloIndex = (peloIndex + 1) % pelos.Length;
        activateHair(peloIndex);
    }
    /// <summary>
    /// Wraps backward: index 0 becomes Length - 1, otherwise the index drops by one.
    /// </summary>
    public void MinusOnePelo()
    {

        peloIndex = peloIndex - 1 < 0 ? pelos.Length - 1 : peloIndex - 1;
        activateHair(peloIndex);
    }


    /// <summary>
    /// Cycles the head accessory selection forward with wrap-around; position 0 shows no accessory
    /// part.
    /// </summary>
    public void PlusOneAcc()
    {


        accIndex = (accIndex + 1) % accesorios.Length;
        activateAcc(accIndex);
    }
    /// <summary>
    /// Steps the accessory selection back, jumping from 0 to the last entry.
    /// </summary>
    public void MinusOneAcc()
    {

        accIndex = accIndex - 1 < 0 ? accesorios.Length - 1 : accIndex - 1;
        activateAcc(accIndex);
    }

    /// <summary>
    /// Cycles the nose selection forward; position 0 shows no nose part.
    /// </summary>
    public void PlusOneNariz()
    {


        narizIndex = (narizIndex + 1) % narices.Length;
        activateNariz(narizIndex);
    }
    /// <summary>
    /// Steps the nose selection back, from 0 to the last entry.
    /// </summary>
    public void MinusOneNariz()
    {

        narizIndex = narizIndex - 1 < 0 ? narices.Length - 1 : narizIndex - 1;
        activateNariz(narizIndex);
    }
    /// <summary>
    /// With two shirt choices, forward and back both flip between 0 (home) and 1 (away).
    /// </summary>
    public void PlusOneCamiseta()
    {


        camisetaIndex = camisetaIndex == 0 ? 1 : 0;
        activateCamiseta(camisetaIndex);
    }
    /// <summary>
    /// Identical toggle to PlusOneCamiseta.
    /// </summary>
    public void MinusOneCamiseta()
    {

        camisetaIndex = camisetaIndex == 0 ? 1 : 0;
        activateCamiseta(camisetaIndex);
    }

    /// <summary>
    /// Cycles through the faces with wrap-around; unlike the part lists, position 0 is a real face.
    /// </summary>
    public void PlusOneCara()
    {


        caraIndex = (caraIndex + 1) % caras.Length;
        activateCara(caraIndex);
    }
    /// <summary>
    /// Steps the face back, from 0 to the last face.
    /// </summary>
    public void MinusOneCara()
    {

        caraIndex = caraIndex - 1 < 0 ? caras.Length - 1 : caraIndex - 1;
        activateCara(caraIndex);
    }

    /// <summary>
    /// Counts up with no upper limit and writes the decimal number through camiseta's
    /// AddTextToTexture.
    /// </summary>
    public void PlusOneNro()
    {


        nroCamiseta++;
        camiseta.GetComponent<AddTextToTexture>().SetText(nroCamiseta.ToString());

    }
    /// <summary>
    /// Counts down but stops at 0: from 0 it stays 0, from 5 it goes to 4.
    /// </summary>
    public void MinusOneNro()
    {

        nroCamiseta = nroCamiseta - 1 < 0 ? 0 : nroCamiseta - 1;
        camiseta.GetComponent<AddTextToTexture>().SetText(nroCamiseta.ToString());

    }

    /// <summary>
    /// Randomizes the editor selections with Random.Range(0, Length), whose upper bound is
    /// exclusive, so every entry including position 0 (container only) can come up. It also picks
    /// shirt 0 or 1 and a number from 1 to 29, then has one random child of the "coloresPelo" and
    /// "coloresPiel" objects under this transform apply its color. The part arrays, camiseta and
    /// piel must already be filled by a setup call.
    /// </summary>
    public void FullRandom()
    {
        int grueso;
        // grueso is a random child position from 0 to childCount - 1 of the "coloresPelo" object,
        // which must exist under this transform.
        grueso = UnityEngine.Random.Range(0, this.transform.Find("coloresPelo").childCount);


        peloIndex = UnityEngine.Random.Range(0, pelos.Length);
        activateHair(peloIndex);
        accIndex = UnityEngine.Random.Range(0, accesorios.Length);
        activateAcc(accIndex);
        narizIndex = UnityEngine.Random.Range(0, narices.Length);
        activateNariz(narizIndex);
        caraIndex = UnityEngine.Random.Range(0, caras.Length);
        activateCara(caraIndex);
        camisetaIndex = UnityEngine.Random.Range(0, 2);
        activateCamiseta(camisetaIndex);
        nroCamiseta = UnityEngine.Random.Range(1, 30);
        camiseta.GetComponent<AddTextToTexture>().SetText(nroCamiseta.ToString());

        // Enumerating a Transform yields its direct children; exactly one child has sibling index
        // grueso, and only its ColorPicker gets SetToTheColor called.
        foreach (UnityEngine.Transform t in this.transform.Find("coloresPelo").transform)
        {


            if (t.GetSiblingIndex() == grueso)
            {

                t.GetComponent<ColorPicker>().SetToTheColor();
            }
        }
        // A fresh random child position, this time among the "coloresPiel" children.
        grueso = UnityEngine.Random.Range(0, this.transform.Find("coloresPiel").childCount);


        foreach (UnityEngine.Transform t in this.transform.Find("coloresPiel").transform)
        {


            // Only the child at the drawn position calls SetSkinToTheColor on its ColorPicker.
            if (t.GetSiblingIndex() == grueso)
            {

                t.GetComponent<ColorPicker>().SetSkinToTheColor();
            }
        }




    }

}
