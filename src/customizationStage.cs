/*
 * Drives a player customisation screen. One country and one squad slot are selected at a time, and
 * public handlers edit that slot's appearance values, name and shirt number inside the country's
 * jugador array. Slot 0 is shown on the Goalie model and slots 1 to 6 on the Player model, with
 * only one of the two active at a time. Each edit ends with UpdatePlayer, which refreshes the
 * active model and the four hair labels, while Update spins that model every frame by the rotate
 * value. The chosen country is also written to the home team of the matchData singleton.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class customizationStage : MonoBehaviour
{
    /// <summary>
    /// Only one of these is active at a time; UpdatePlayer and Update choose their branch by
    /// isActiveAndEnabled.
    /// </summary>
    public GamePlayer Player, Goalie;
    public ScriptableCountry country;
    public countriesMenuManager countriesMan;
    public Text countryText;
    public Text playerIndex;
    public Text rotateText;
    public Text pelo1Text, pelo2Text, pelo3Text, pelo4Text;
    public InputField playerName;
    public InputField nroCamiseta;

    /// <summary>
    /// Inclusive bounds for the Next and Prev handlers, which wrap from one end to the other. Hair
    /// values start at 1 because UpdatePlayer subtracts one to get a child index, so the HAIR
    /// transform needs at least 31 children.
    /// </summary>
    private int MaxNariz = 4, MaxColorPelo = 10, MaxPelo = 31, MaxPelo2 = 31, MaxPelo3 = 31, MaxPelo4 = 31, MaxCara = 4, MaxPiel = 4, MaxPlayer = 6;
    private int MinNariz = 1, MinColorPelo = 0, MinPelo = 1, MinPelo2 = 1, MinPelo3 = 1, MinPelo4 = 1, MinCara = 0, MinPiel = 0, MinPlayer = 0;

    /// <summary>
    /// Indices into countriesMan.countries and into the chosen country's jugador array; the player
    /// index runs 0 to 6, so jugador needs at least seven entries.
    /// </summary>
    private int selectedCountry, selectedPlayer;

    /// <summary>
    /// Degrees turned per frame about the up axis; it starts at 0, so the model stays still until
    /// rotateMore or rotateLess is used.
    /// </summary>
    private float rotate;

    void Start()
    {
        rotate = 0;
        selectedCountry = 0;
        selectedPlayer = 0;

        country = countriesMan.countries[selectedCountry];
        Singleton<matchData>.Instance.homeTeam.country = country;

        countryText.text = country.longName;
        playerName.text = country.jugador[selectedPlayer].name;
        nroCamiseta.text = country.jugador[selectedPlayer].numeroCamiseta.ToString();

        Goalie.GetComponent<GamePlayer>().SetTeam(0, 0, true);
        Player.GetComponent<GamePlayer>().SetTeam(0, 0, true);

        // Slot 0 starts selected, so the Goalie is shown; this has to happen before UpdatePlayer,
        // whose branch depends on which model is active.
        Player.gameObject.SetActive(false);
        Goalie.gameObject.SetActive(true);

        UpdatePlayer();
    }

    void Update()
    {
        // Player turns its first child and Goalie its second; if neither is active, nothing turns.
        // The angle is applied every frame, so a rotate of 0.25 at 60 frames per second turns the
        // model 15 degrees per second.
        if (Player.isActiveAndEnabled)
        {
            Player.transform.GetChild(0).Rotate(Vector3.up * rotate);
        }
        else if (Goalie.isActiveAndEnabled)
        {
            Goalie.transform.GetChild(1).Rotate(Vector3.up * rotate);
        }
    }

    public void rotateMore()
    {
        // Two calls from 0 give 0.5, shown as 0.5; taking the value below 0 with rotateLess turns
        // the model the other way.
        rotate += 0.25f;
        rotateText.text = rotate.ToString();
    }

    public void rotateLess()
    {
        rotate -= 0.25f;
        rotateText.text = rotate.ToString();
    }

    /// <summary>
    /// Refreshes only the active model: SetIndex, then InitialSetup on its child skinner, then the
    /// four hair labels, read from child names under HAIR. Because hair values are 1-based, pelo 1
    /// reads child 0 and pelo 31 reads child 30. If neither model is active, it does nothing.
    /// </summary>
    public void UpdatePlayer()
    {

        if (Player.isActiveAndEnabled)
        {
            Player.SetIndex(selectedPlayer);
            Player.GetComponentInChildren<skinner>().InitialSetup(Player.transform, 0, 0, 0, 0, 0);

            pelo1Text.text = Player.transform.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/HAIR/").
            GetChild(country.jugador[selectedPlayer].pelo - 1).name;

            pelo2Text.text = Player.transform.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/HAIR/").
            GetChild(country.jugador[selectedPlayer].pelo2 - 1).name;

            pelo3Text.text = Player.transform.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/HAIR/").
            GetChild(country.jugador[selectedPlayer].pelo3 - 1).name;

            pelo4Text.text = Player.transform.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/HAIR/").
            GetChild(country.jugador[selectedPlayer].pelo4 - 1).name;
        }
        else if (Goalie.isActiveAndEnabled)

        {
            // The Goalie always gets index 0 but its labels read jugador[selectedPlayer]; the
            // handlers shown only activate the Goalie while selectedPlayer is 0, so both refer to
            // the same slot.
            Goalie.SetIndex(0);
            Goalie.GetComponentInChildren<skinner>().InitialSetup(Goalie.transform, 0, 0, 0, 0, 0);

            pelo1Text.text = Goalie.transform.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/HAIR/").
            GetChild(country.jugador[selectedPlayer].pelo - 1).name;

            pelo2Text.text = Goalie.transform.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/HAIR/").
            GetChild(country.jugador[selectedPlayer].pelo2 - 1).name;

            pelo3Text.text = Goalie.transform.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/HAIR/").
            GetChild(country.jugador[selectedPlayer].pelo3 - 1).name;

            pelo4Text.text = Goalie.transform.Find("T-Pose_player(Clone)/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:Neck/mixamorig:Head/mixamorig:HeadTop_End/HAIR/").
            GetChild(country.jugador[selectedPlayer].pelo4 - 1).name;
        }
    }

    /// <summary>
    /// Replaces country, so callers refresh the name and shirt-number fields and the model
    /// afterwards, as NextCountry and PrevCountry do.
    /// </summary>
    public void UpdateCountry()
    {
        country = countriesMan.selectByID(this.selectedCountry);
        Singleton<matchData>.Instance.homeTeam.country = country;

        countryText.text = country.longName;
    }

    /// <summary>
    /// The Name argument is not read; the stored value comes from playerName.text.
    /// </summary>
    public void updatePlayerName(string Name)
    {
        country.jugador[selectedPlayer].name = playerName.text;
    }

    public void updateNroCamiseta()
    {
        // int.Parse throws FormatException on empty or non-numeric text and OverflowException
        // beyond the int range, leaving the stored number unchanged.
        country.jugador[selectedPlayer].numeroCamiseta = int.Parse(nroCamiseta.text);
    }

    /// <summary>
    /// Wraps at the top: nariz 3 becomes 4 and 4 becomes 1; a stored value above 4 also resets to
    /// 1.
    /// </summary>
    public void NextNariz()
    {
        if (country.jugador[selectedPlayer].nariz < MaxNariz)
            country.jugador[selectedPlayer].nariz++;
        else
            country.jugador[selectedPlayer].nariz = MinNariz;
        UpdatePlayer();
    }

    /// <summary>
    /// colorPelo cycles through 0 to 10, eleven values.
    /// </summary>
    public void NextColorPelo()
    {
        if (country.jugador[selectedPlayer].colorPelo < MaxColorPelo)
            country.jugador[selectedPlayer].colorPelo++;
        else
            country.jugador[selectedPlayer].colorPelo = MinColorPelo;
        UpdatePlayer();
    }

    /// <summary>
    /// For example, pelo 31 wraps to 1, and UpdatePlayer then labels child 0 under HAIR.
    /// </summary>
    public void NextPelo()
    {
        if (country.jugador[selectedPlayer].pelo < MaxPelo)
            country.jugador[selectedPlayer].pelo++;
        else
            country.jugador[selectedPlayer].pelo = MinPelo;
        UpdatePlayer();
    }

    public void NextPelo2()
    {
        if (country.jugador[selectedPlayer].pelo2 < MaxPelo2)
            country.jugador[selectedPlayer].pelo2++;
        else
            country.jugador[selectedPlayer].pelo2 = MinPelo2;
        UpdatePlayer();
    }

    public void NextPelo3()
    {
        if (country.jugador[selectedPlayer].pelo3 < MaxPelo3)
            country.jugador[selectedPlayer].pelo3++;
        else
            country.jugador[selectedPlayer].pelo3 = MinPelo3;
        UpdatePlayer();
    }

    public void NextPelo4()
    {
        if (country.jugador[selectedPlayer].pelo4 < MaxPelo4)
            country.jugador[selectedPlayer].pelo4++;
        else
            country.jugador[selectedPlayer].pelo4 = MinPelo4;
        UpdatePlayer();
    }

    public void NextCara()
    {
        if (country.jugador[selectedPlayer].cara < MaxCara)
            country.jugador[selectedPlayer].cara++;
        else
            country.jugador[selectedPlayer].cara = MinCara;
        UpdatePlayer();
    }

    public void NextPiel()
    {
        if (country.jugador[selectedPlayer].piel < MaxPiel)
            country.jugador[selectedPlayer].piel++;
        else
            country.jugador[selectedPlayer].piel = MinPiel;
        UpdatePlayer();
    }

    /// <summary>
    /// Slot 6 wraps to 0. Slot 0 shows the Goalie and any other slot shows the Player, and
    /// UpdatePlayer runs last so that it sees the model just activated.
    /// </summary>
    public void NextPlayer()
    {
        if (selectedPlayer < MaxPlayer)
            selectedPlayer++;
        else
            selectedPlayer = MinPlayer;

        playerIndex.text = selectedPlayer.ToString();
        playerName.text = country.jugador[selectedPlayer].name;
        nroCamiseta.text = country.jugador[selectedPlayer].numeroCamiseta.ToString();

        if (selectedPlayer == 0)
        {
            Goalie.gameObject.SetActive(true);
            Player.gameObject.SetActive(false);
        }
        else
        {
            Goalie.gameObject.SetActive(false);
            Player.gameObject.SetActive(true);
        }

        UpdatePlayer();
    }

    /// <summary>
    /// Wraps over the whole countries array; selectedPlayer is kept, so the same slot of the new
    /// country is loaded into the fields.
    /// </summary>
    public void NextCountry()
    {
        if (selectedCountry < countriesMan.countries.Length - 1)
            selectedCountry++;
        else
            selectedCountry = 0;
        UpdateCountry();

        playerIndex.text = selectedPlayer.ToString();
        playerName.text = country.jugador[selectedPlayer].name;
        nroCamiseta.text = country.jugador[selectedPlayer].numeroCamiseta.ToString();

        UpdatePlayer();
    }

    /// <summary>
    /// Mirror of NextNariz: 1 wraps to 4, and a value below 1 also becomes 4.
    /// </summary>
    public void PrevNariz()
    {
        if (country.jugador[selectedPlayer].nariz > MinNariz)
            country.jugador[selectedPlayer].nariz--;
        else
            country.jugador[selectedPlayer].nariz = MaxNariz;
        UpdatePlayer();
    }

    public void PrevColorPelo()
    {
        if (country.jugador[selectedPlayer].colorPelo > MinColorPelo)
            country.jugador[selectedPlayer].colorPelo--;
        else
            country.jugador[selectedPlayer].colorPelo = MaxColorPelo;
        UpdatePlayer();
    }

    public void PrevPelo()
    {
        if (country.jugador[selectedPlayer].pelo > MinPelo)
            country.jugador[selectedPlayer].pelo--;
        else
            country.jugador[selectedPlayer].pelo = MaxPelo;
        UpdatePlayer();
    }

    public void PrevPelo2()
    {
        if (country.jugador[selectedPlayer].pelo2 > MinPelo2)
            country.jugador[selectedPlayer].pelo2--;
        else
            country.jugador[selectedPlayer].pelo2 = MaxPelo2;
        UpdatePlayer();
    }

    public void PrevPelo3()
    {
        if (country.jugador[selectedPlayer].pelo3 > MinPelo3)
            country.jugador[selectedPlayer].pelo3--;
        else
            country.jugador[selectedPlayer].pelo3 = MaxPelo3;
        UpdatePlayer();
    }

    public void PrevPelo4()
    {
        if (country.jugador[selectedPlayer].pelo4 > MinPelo4)
            country.jugador[selectedPlayer].pelo4--;
        else
            country.jugador[selectedPlayer].pelo4 = MaxPelo4;
        UpdatePlayer();
    }

    public void PrevCara()
    {
        if (country.jugador[selectedPlayer].cara > MinCara)
            country.jugador[selectedPlayer].cara--;
        else
            country.jugador[selectedPlayer].cara = MaxCara;
        UpdatePlayer();
    }

    public void PrevPiel()
    {
        if (country.jugador[selectedPlayer].piel > MinPiel)
            country.jugador[selectedPlayer].piel--;
        else
            country.jugador[selectedPlayer].piel = MaxPiel;
        UpdatePlayer();
    }

    /// <summary>
    /// Slot 0 wraps to 6. The model switch comes before the field refresh here, the reverse of
    /// NextPlayer; this makes no difference because UpdatePlayer still runs after both.
    /// </summary>
    public void PrevPlayer()
    {
        if (selectedPlayer > MinPlayer)
            selectedPlayer--;
        else
            selectedPlayer = MaxPlayer;

        if (selectedPlayer == 0)
        {
            Goalie.gameObject.SetActive(true);
            Player.gameObject.SetActive(false);
        }
        else
        {
            Goalie.gameObject.SetActive(false);
            Player.gameObject.SetActive(true);
        }

        playerIndex.text = selectedPlayer.ToString();
        playerName.text = country.jugador[selectedPlayer].name;
        nroCamiseta.text = country.jugador[selectedPlayer].numeroCamiseta.ToString();

        UpdatePlayer();
    }

    /// <summary>
    /// At index 0 this wraps to the last country, Length - 1.
    /// </summary>
    public void PrevCountry()
    {
        if (selectedCountry > 0)
            selectedCountry--;
        else
            selectedCountry = countriesMan.countries.Length - 1;
        UpdateCountry();

        playerIndex.text = selectedPlayer.ToString();
        playerName.text = country.jugador[selectedPlayer].name;
        nroCamiseta.text = country.jugador[selectedPlayer].numeroCamiseta.ToString();

        UpdatePlayer();
    }
}
