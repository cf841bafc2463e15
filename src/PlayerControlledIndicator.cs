/*
 * Drives the marker above a player. Child 0 is the controller graphic, shown only when the input
 * is an Input_Human, and it is tinted by the input's id. A number label shows that id plus one.
 * The marker can be rotated in 90 degree steps for a court side, and a power-up icon is picked by
 * a type string.
 */
using UnityEngine;
using TMPro;
public class PlayerControlledIndicator : MonoBehaviour
{
    public Color[] colors;
    SpriteRenderer renderer;

    public Sprite[] powerUpTextures;
    
    public SpriteRenderer powerUpIndicator;

    public TextMeshPro playerNumber;

    void Awake()
    {
        // Takes the first SpriteRenderer found on this object or its children.
        renderer = GetComponentInChildren<SpriteRenderer>();
    }

    public void HideController()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }

    /**
     * Displays controller for a human player
     */
    public void ShowController(GameInput gameInput)
    {
        if (gameInput is Input_Human)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /**
     * Sets the correct controller indicator in accordance with the player input
     */
    public void SetInputController(GameInput gameInput)
    {
        if (gameInput is Input_Human)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            // An id past the end of colors, or a missing renderer, leaves the current tint alone.
            if (colors != null && colors.Length > gameInput.GetId() && renderer != null)
            {
                var color = colors[gameInput.GetId()];
                renderer.color = color;
                // Passes the chosen color back to the input so both use the same color.
                gameInput.SetColor(color);
            }

            if (playerNumber != null)
            {
                // Ids start at 0, so id 0 shows as "1".
                playerNumber.SetText((gameInput.GetId() + 1).ToString());
            }
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    /**
     * Change indicator rotation based on court side, in steps of 90 degrees
     */
    public void TurnToPenalCamera(int courtside)
    {
        // Courtside 1 gives a yaw of 90, and courtside 0 matches ReturnRotation.
        transform.localRotation = Quaternion.Euler(90, 90*courtside, 0);
    }

    public void ReturnRotation()
    {
        transform.localRotation = Quaternion.Euler(90, 0, 0);
    }

    public void AddPowerUp(string type)
    {
        Debug.Log("Human Players:" + SimpleGameManager.Instance.HumanPlayers);
        // With three or more human players, the icon is hidden whatever the type.
        if (SimpleGameManager.Instance.HumanPlayers >= 3)
        {
            powerUpIndicator.gameObject.SetActive(false);
            return;
        }

        powerUpIndicator.gameObject.SetActive(true);

        // Sprites are picked by fixed index 0 to 3, so powerUpTextures needs at least four
        // entries. An unknown type leaves the icon visible with its previous sprite.
        if (type == "speed")
        {
            powerUpIndicator.sprite = powerUpTextures[0];
        }
        else if (type == "powerBar")
        {
            powerUpIndicator.sprite = powerUpTextures[1];
        }
        else if (type == "tackle")
        {
            powerUpIndicator.sprite = powerUpTextures[2];
        }
        else if (type == "doubleGoal")
        {
            powerUpIndicator.sprite = powerUpTextures[3];
        }
    }

    public void quitPowerUps()
    {
        powerUpIndicator.gameObject.SetActive(false);
    }

}
