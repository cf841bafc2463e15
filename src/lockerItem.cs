/*
 * Drives the display of one locker entry: its name, price and one of four state markers. Awake
 * stores the name mesh's starting font so Fill can restore it later. Fill sets the texts, lets
 * changeState pick the marker and price look, and then picks the font for the current language.
 * Buy and Equip switch straight to the purchased or equipped look, and IsEquiped reads back
 * whether the equipped marker is showing.
 */
using UnityEngine;

using SmartLocalization;

public class lockerItem : MonoBehaviour
{
    public TextMesh texto;
    public TextMesh precio;
    public TextMesh equipadoTexto;
    public GameObject toBuy;
    public GameObject Buyed;
    public GameObject Equiped;
    public GameObject notEnough;
    public GameObject coinImage;

    public Font originalFont;

    void Awake()
    {
        originalFont = texto.font;
    }

    public void Fill(string text, Texture imagen, string price, int state)
    {
        texto.text = text;
        precio.text = price;
        equipadoTexto.text = string.Empty;

        changeState(state);

		// In Japanese, names containing either marker substring use the Menu_fake font; every
		// other case restores the original font. The renderer material is reassigned each time so
		// the mesh draws with the chosen font's texture.
		if(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ja"){
            if(text.Contains("RcE") || text.Contains("decfc")){
                texto.font = LanguageManager.Instance.GetFont("Menu_fake.font");
                texto.GetComponent<MeshRenderer>().material = texto.font.material;
            }
            else{
                texto.font = originalFont;
                texto.GetComponent<MeshRenderer>().material = texto.font.material;
            }
        }
        else{
            texto.font = originalFont;
            texto.GetComponent<MeshRenderer>().material = texto.font.material;
        }

    }

    /// <summary>
    /// States: 0 for sale, 1 purchased, 2 equipped, 3 not affordable. Every marker is hidden first
    /// so only one shows; any other value leaves all four hidden and the texts as Fill set them.
    /// </summary>
    public void changeState(int state)
    {
        toBuy.gameObject.SetActive(false);
        Buyed.gameObject.SetActive(false);
        Equiped.gameObject.SetActive(false);
        notEnough.gameObject.SetActive(false);

        if(state == 0)
        {
            toBuy.gameObject.SetActive(true);
            coinImage.SetActive(true);
            precio.color = Color.white;
            equipadoTexto.text = string.Empty;
        }
        else if (state == 1)
        {
            Buyed.gameObject.SetActive(true);
            coinImage.SetActive(false);
            equipadoTexto.text = LanguageManager.Instance.GetTextValue("Purchased");
            precio.text = string.Empty;
            precio.color = Color.white;
        }
        else if (state == 2)
        {
            Equiped.gameObject.SetActive(true);
            coinImage.SetActive(false);
            equipadoTexto.text = LanguageManager.Instance.GetTextValue("Equipped");
            precio.text = string.Empty;
            precio.color = Color.white;
        }
        else if (state == 3)
        {
            notEnough.gameObject.SetActive(true);
            coinImage.SetActive(true);
            // A dark red price marks an item that cannot be afforded.
            precio.color = new Color(120f / 255f, 5f / 255f, 5f / 255f);
            equipadoTexto.text = string.Empty;
        }

    }

    public void Buy()
    {
        toBuy.gameObject.SetActive(false);
        Buyed.gameObject.SetActive(true);
        Equiped.gameObject.SetActive(false);
        precio.text = string.Empty;
        precio.color = Color.white;
        equipadoTexto.text = LanguageManager.Instance.GetTextValue("Purchased");
        coinImage.SetActive(false);
    }

    public void Equip()
    {
        coinImage.SetActive(false);
        toBuy.gameObject.SetActive(false);
        Buyed.gameObject.SetActive(false);
        Equiped.gameObject.SetActive(true);
        equipadoTexto.text = LanguageManager.Instance.GetTextValue("Equipped");
        precio.text = string.Empty;
        precio.color = Color.white;
    }

    public bool IsEquiped()
    {
        // activeInHierarchy is false whenever this item or a parent is inactive, even if the
        // Equiped marker itself is set active.
        return Equiped.activeInHierarchy;
    }
}
