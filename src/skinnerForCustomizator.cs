/*
 * Dresses a player model from match data and lets a menu step through its parts. InitialSetup
 * reads a Jugador from the home or away team in matchData. It shows the chosen nose and hair
 * children and tints them with colours cached from materials, picks the shirt texture and writes
 * the shirt number, then sets the face texture. The Plus/Minus methods and FullRandom change
 * stored indices and toggle the same child arrays, so they need InitialSetup to have filled pelos,
 * narices, accesorios, camiseta and piel first.
 */
using UnityEngine;

public class skinnerForCustomizator : MonoBehaviour
{
    /// <summary>
    /// Filled by InitialSetup with every Transform under HAIR, inactive ones included; the HAIR
    /// transform itself comes first, at index 0.
    /// </summary>
    Transform[] pelos;
    Transform[] accesorios;
    Transform[] narices;
    /// <summary>
    /// Parallel to matsPiel, one colour per material in the same order; the Jugador piel value
    /// indexes into it.
    /// </summary>
    Color[] coloresPiel;
    [SerializeField]
    Material[] matsPiel;
    Color[] coloresPelo;
    [SerializeField]
    Material[] matsPelo;
    [SerializeField]
    Texture camisetaRef;
    [SerializeField]
    Texture[] caras;

    /// <summary>
    /// Holds nothing until the end of InitialSetup; SetSkintoColor and activateCara depend on it.
    /// </summary>
    GameObject piel;
    GameObject camiseta;
    /// <summary>
    /// Guards setColores so the colour caches are built only once.
    /// </summary>
    bool ColorIsSet = false;

    /// <summary>
    /// These indices start at 0 and InitialSetup does not set them, so the first PlusOnePelo moves
    /// to 1 whatever hair the Jugador had.
    /// </summary>
    int peloIndex;
    int accIndex;
    int narizIndex;
    int colorIndex;
    int camisetaIndex;
    int caraIndex;
    /// <summary>
    /// Starts at 0 even though InitialSetup writes GamePlayer index + 1 on the shirt, so PlusOneNro
    /// first shows 1.
    /// </summary>
    int nroCamiseta;

    void Start()
    {


        // InitialSetup also calls setColores, so the caches are filled by whichever of the two
        // runs first.
        setColores();


    }

    private void Update()
    {
    }

    /// <summary>
    /// Returns the team unchanged; InitialTeamSelect routes the team through it before
    /// InitialSetup.
    /// </summary>
    internal int ConvertTeam(int original)
    {
        return original;
    }

    /// <summary>
    /// The GamePlayer index is passed into index, camiseta into numCamiseta and camArquero into
    /// camArquero.
    /// </summary>
    public void InitialTeamSelect(int team, int camiseta = 0, int camArquero = 0)
    {
        // Needs a GamePlayer on this same object, whose index selects the Jugador.
        InitialSetup(transform, ConvertTeam(team), transform.GetComponent<GamePlayer>().GetIndex(), camiseta, camArquero);
    }
    /// <summary>
    /// Team 0 reads homeTeam and any other value reads awayTeam. Index picks the Jugador from that
    /// roster, and index 0 takes the camisetaArquero textures instead of the outfield kits.
    /// </summary>
    public void InitialSetup(Transform player, int team, int index, int numCamiseta = 0, int camArquero = 0)
    {
        setColores();

        ScriptableCountry.Jugador _jug;

        if(team ==0)
        {
            _jug = Singleton<matchData>.Instance.homeTeam.country.jugador[index];
        }
        else
        {
            _jug = Singleton<matchData>.Instance.awayTeam.country.jugador[index];
        }

        int piel, nariz, pelo, pelo2, pelo3, pelo4, colorPelo;

        piel = _jug.piel;


        // The skin tint goes on material 0 of polySurface61; a piel value beyond coloresPiel
        // throws.
        player.Find("T-Pose_player(Clone)/polySurface61/").gameObject.GetComponent<SkinnedMeshRenderer>().materials[0].color = coloresPiel[piel];

        // The paths are relative to player. Passing true includes inactive children, and
        // descendants at any depth count toward the indices.
        narices = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/NOSE/").GetComponentsInChildren<Transform>(true);
        pelos = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/HAIR/").GetComponentsInChildren<Transform>(true);
        accesorios = player.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/ACCESSORY/").GetComponentsInChildren<Transform>(true);

        nariz = _jug.nariz;

        foreach (Transform i in narices)
        {
            // With nariz 2 and narices [NOSE, n1, n2, n3], NOSE and n2 stay active while n1 and n3
            // are hidden.
            if (nariz == System.Array.IndexOf(narices, i) || System.Array.IndexOf(narices, i)== 0)
            {
                i.gameObject.SetActive(true);
                // Only the chosen nose gets the skin tint, which needs a MeshRenderer on it.
                if (System.Array.IndexOf(narices, i) != 0) //No cambiar el color  a la cabeza, no esta facil
                {
                    i.gameObject.GetComponent<MeshRenderer>().material.color = coloresPiel[piel];
                }
            }
            else
            {
                i.gameObject.SetActive(false);
            }
        }


        pelo = _jug.pelo;
        pelo2 = _jug.pelo2;
        pelo3 = _jug.pelo3;
        pelo4 = _jug.pelo4;
        colorPelo = _jug.colorPelo;


        foreach (Transform i in pelos)
        {

            // Up to four hair entries stay active along with the container. For example, pelo 3,
            // pelo2 5 and the rest 0 keep indices 0, 3 and 5 on, and a value of 0 adds nothing
            // beyond the container.
            if (pelo == System.Array.IndexOf(pelos, i)
                || pelo2 == System.Array.IndexOf(pelos, i)
                || pelo3 == System.Array.IndexOf(pelos, i)
                || pelo4 == System.Array.IndexOf(pelos, i) || System.Array.IndexOf(pelos, i) == 0)
            {
                i.gameObject.SetActive(true);
                // The tint goes on a SkinnedMeshRenderer first, otherwise on a MeshRenderer; an
                // entry with neither keeps its colour.
                if (i.GetComponent<SkinnedMeshRenderer>())
                {
                    i.GetComponent<SkinnedMeshRenderer>().materials[0].color = coloresPelo[colorPelo];
                }
                else if(i.GetComponent<MeshRenderer>())
                {
                    i.GetComponent<MeshRenderer>().materials[0].color = coloresPelo[colorPelo];
                }


            }
            else
            {
                i.gameObject.SetActive(false);
            }
        }


        camiseta = player.Find("T-Pose_player(Clone)/polySurface191/").gameObject;

        // For outfield players, numCamiseta 0 takes camiseta and 1 takes camisetaSuplente for team
        // 0. Every other combination, such as team 1 with numCamiseta 1, takes the away
        // camisetaSuplente.
        if (index != 0)
        {
            if (team == 0 && numCamiseta == 0)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Singleton<matchData>.Instance.homeTeam.country.camiseta;
            }
            else if (team == 0 && numCamiseta == 1)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Singleton<matchData>.Instance.homeTeam.country.camisetaSuplente;
            }
            else if (team == 1 && numCamiseta == 0)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Singleton<matchData>.Instance.awayTeam.country.camiseta;
            }
            else
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Singleton<matchData>.Instance.awayTeam.country.camisetaSuplente;
            }
        }
        else
        {
            // Same selection for index 0 using camArquero: team 0 with 0 or 1 reads the home
            // textures, team 1 with 0 reads the away camisetaArquero, and everything else reads
            // the away camisetaArquero2.
            if (team == 0 && camArquero == 0)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Singleton<matchData>.Instance.homeTeam.country.camisetaArquero;
            }
            else if (team == 0 && camArquero == 1)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Singleton<matchData>.Instance.homeTeam.country.camisetaArquero2;
            }
            else if (team == 1 && camArquero == 0)
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Singleton<matchData>.Instance.awayTeam.country.camisetaArquero;
            }
            else
            {
                camiseta.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = Singleton<matchData>.Instance.awayTeam.country.camisetaArquero2;
            }
        }

        // The number comes from the GamePlayer on player, so index 0 prints "1". The shirt object
        // needs an AddTextToTexture.
        camiseta.GetComponent<AddTextToTexture>().SetText((player.GetComponent<GamePlayer>().GetIndex() + 1).ToString());


        int cara = _jug.cara;
        // The piel field now points at polySurface61 and keeps pointing there after this
        // returns.
        this.piel = player.Find("T-Pose_player(Clone)/polySurface61/").gameObject;
        // The face texture goes on the same material 0 that already received the skin colour
        // above.
        this.piel.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = caras[cara];



    }
    /// <summary>
    /// Tints every hair and accessory entry, hidden ones and the containers included; an entry
    /// without a MeshRenderer is treated as having a SkinnedMeshRenderer.
    /// </summary>
    public void SetAllHairtoColor(Color c)
    {
        Debug.Log(("AAAA"));
        foreach (Transform i in pelos)
        {
            Debug.Log(("we " + i + " " + c));
            if (i.GetComponent<MeshRenderer>() != null)
            {
                i.GetComponent<MeshRenderer>().material.color = c;
            }
            else
            {
                i.GetComponent<SkinnedMeshRenderer>().material.color = c;
            }
        }
        foreach (Transform i in accesorios)
        {
            if (i.GetComponent<MeshRenderer>() != null)
            {
                i.GetComponent<MeshRenderer>().material.color = c;
            }
            else
            {
                i.GetComponent<SkinnedMeshRenderer>().material.color = c;
            }
        }


    }
    /// <summary>
    /// Needs piel from InitialSetup, and every nose entry, container included, must carry a
    /// MeshRenderer.
    /// </summary>
    public void SetSkintoColor(Color c)
    {
        piel.GetComponent<SkinnedMeshRenderer>().material.color = c;
        foreach (Transform i in narices)
        {
            Debug.Log(("we " + i + " " + c));

            i.GetComponent<MeshRenderer>().material.color = c;

        }

    }
    /// <summary>
    /// Leaves only the entry at index and the container at 0 active. An out-of-range index hides
    /// every entry but the container.
    /// </summary>
    void activateHair(int index)
    {
        for (int i = 0; i < pelos.Length; i++)
        {
            pelos[i].gameObject.SetActive(i == index || i == 0);
        }


    }
    /// <summary>
    /// Same rule as activateHair, applied to the accessory entries.
    /// </summary>
    void activateAcc(int index)
    {
        for (int i = 0; i < accesorios.Length; i++)
        {
            accesorios[i].gameObject.SetActive(i == index || i == 0);
        }


    }
    void activateNariz(int index)
    {
        for (int i = 0; i < narices.Length; i++)
        {
            narices[i].gameObject.SetActive(i == index || i == 0);
        }
    }
    /// <summary>
    /// Index 0 shows the home camiseta and any other index shows the away one.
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
    void activateCara(int index)
    {
        piel.GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture = caras[index];
    }
    /// <summary>
    /// Copies each material's colour once, so later edits to those materials do not reach the
    /// caches.
    /// </summary>
    void setColores()
    {
        if (!ColorIsSet)
        {
            coloresPiel = new Color[matsPiel.Length];
            coloresPelo = new Color[matsPelo.Length];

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
    /// Fills one skin colour slot from the matching material.
    /// </summary>
    void NewMethod(int i)
    {
        coloresPiel[i] = matsPiel[i].color;
    }

    public void PlusOnePelo()
    {

        // Wraps at the end: with 5 entries, 4 goes to 0. Index 0 is the container alone, so no
        // hair piece shows there.
        peloIndex = (peloIndex + 1) % pelos.Length;
        activateHair(peloIndex);
    }
    public void MinusOnePelo()
    {
        // Going below 0 wraps to the last entry, so with 5 entries 0 goes to 4.
        peloIndex = peloIndex - 1 < 0 ? pelos.Length - 1 : peloIndex - 1;
        activateHair(peloIndex);
    }

    public void PlusOneAcc()
    {
        accIndex = (accIndex + 1) % accesorios.Length;
        activateAcc(accIndex);
    }
    public void MinusOneAcc()
    {
        accIndex = accIndex - 1 < 0 ? accesorios.Length - 1 : accIndex - 1;
        activateAcc(accIndex);
    }

    public void PlusOneNariz()
    {
        narizIndex = (narizIndex + 1) % narices.Length;
        activateNariz(narizIndex);
    }
    public void MinusOneNariz()
    {
        narizIndex = narizIndex - 1 < 0 ? narices.Length - 1 : narizIndex - 1;
        activateNariz(narizIndex);

    }
    public void PlusOneCamiseta()
    {
        // Only two kits exist, so the index toggles between 0 and 1.
        camisetaIndex = (camisetaIndex + 1) % 2;
        activateCamiseta(camisetaIndex);
    }
    public void MinusOneCamiseta()
    {
        // With two values, stepping back reaches the same index as stepping forward.
        camisetaIndex = (camisetaIndex + 1) % 2;
        activateCamiseta(camisetaIndex);
    }
    public void PlusOneCara()
    {
        caraIndex = (caraIndex + 1) % caras.Length;
        activateCara(caraIndex);
    }

    public void MinusOneCara()
    {
        caraIndex = caraIndex - 1 < 0 ? caras.Length - 1 : caraIndex - 1;
        activateCara(caraIndex);

    }

    public void PlusOneNro()
    {
        // There is no upper bound here; only MinusOneNro clamps, and it stops at 0.
        nroCamiseta = nroCamiseta + 1;
        camiseta.GetComponent<AddTextToTexture>().SetText(nroCamiseta.ToString());
    }

    public void MinusOneNro()
    {
        nroCamiseta = nroCamiseta - 1 < 0 ? 0 : nroCamiseta - 1;
        camiseta.GetComponent<AddTextToTexture>().SetText(nroCamiseta.ToString());
    }

    //BOTON "Futbolero"
    public void FullRandom()
    {
        // Busca el index de el color. EN EL MENU
        int _randIndex = Random.Range(0, transform.Find("coloresPelo").childCount);

        //Pelos
        peloIndex = Random.Range(0, pelos.Length);
        // Random.Range with int arguments excludes the maximum, so every index falls inside pelos,
        // and drawing 0 shows the container alone.
        activateHair(peloIndex);

        //Accesorios
        accIndex = Random.Range(0, accesorios.Length);
        activateAcc(accIndex);

        //Narices
        narizIndex = Random.Range(0, narices.Length);
        activateNariz(narizIndex);

        //Caras
        caraIndex = Random.Range(0, caras.Length);
        activateCara(caraIndex);

        //Camiseta
        camisetaIndex = Random.Range(0, 2);
        // Draws 0 or 1, and the shirt number that follows falls between 1 and 29.
        activateCamiseta(camisetaIndex);

        //Numero de Camiseta
        nroCamiseta = Random.Range(1, 30);
        camiseta.GetComponent<AddTextToTexture>().SetText(nroCamiseta.ToString());

        // Sibling indices run from 0 to childCount - 1, so exactly one child matches the draw;
        // with no children the loop finds nothing.
        foreach (Transform c in transform.Find("coloresPelo"))
        {
            if (c.GetSiblingIndex() == _randIndex)
            {
                c.GetComponent<ColorPicker>().SetToTheColor();

            }
        }

        //FOR SKIN
        _randIndex = Random.Range(0, transform.Find("coloresPiel").childCount);

        // Same pick for skin, where the matching child's ColorPicker applies the skin colour.
        foreach (Transform c in transform.Find("coloresPiel"))
        {
            if (c.GetSiblingIndex() == _randIndex)
            {
                c.GetComponent<ColorPicker>().SetSkinToTheColor();

            }
        }
    }

}
