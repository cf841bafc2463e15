/*
 * Colour swatch that shows its material's colour on its Image at Start and applies that colour to
 * hair or skin through the skinnerForCustomizator two levels up.
 */
using UnityEngine;
using UnityEngine.UI;
using customizales = skinnerForCustomizator;
public class ColorPicker : MonoBehaviour
{
    [SerializeField]
    private Material mat;

    // Use this for initialization
    void Start()
    {
        GetComponent<Image>().color = mat.color;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetToTheColor()
    {
        transform.parent.parent.GetComponent<customizales>().SetAllHairtoColor(mat.color);
    }

    public void SetSkinToTheColor()
    {
        transform.parent.parent.GetComponent<customizales>().SetSkintoColor(mat.color);
    }
}
