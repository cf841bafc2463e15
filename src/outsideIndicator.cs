using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script en el indicador de que una próphugo está lejos, para movimiento y visibilidad de la flecha.
/// </summary>
public class outsideIndicator : MonoBehaviour
{
    /// <summary>
    /// ID diferenciador entre todos los indicadores
    /// </summary>
    public int id;
    /// <summary>
    /// Flecha del indicador izquierda
    /// </summary>
    public RawImage imageLeft;
    /// <summary>
    /// Flecha del indicador derecha
    /// </summary>
    public RawImage imageRight;
    /// <summary>
    /// Flecha del indicador abajo
    /// </summary>
    public RawImage imageDown;
    /// <summary>
    /// Jugador al que el indicador señala
    /// </summary>
    private GameObject player;
    /// <summary>
    ///  RectTransform del indicador
    /// </summary>
    private RectTransform rectTransform;
    /// <summary>
    /// MeshRenderer del jugador que señala
    /// </summary>
    private SkinnedMeshRenderer meshRenderer;
    /// <summary>
    /// GameCamera que sigue a [gameCameraTransform]
    /// </summary>
    private GameCamera1 gameCam;
    /// <summary>
    /// Camera del jugador que renderiza en el viewport del propio jugador
    /// </summary>
    private Camera realCamera;
    /// <summary>
    /// Colisionador del jugador que indica.
    /// </summary>
    private BoxCollider playerCollider;
    /// <summary>
    /// Posición inicial del indicador, usado para su movimiento
    /// </summary>
    private Vector3 initialPosition;

    // Use this for initialization
    void Start ()
    {
        // The start position is captured once here and reused as the base every frame, so the
        // indicator must be placed in its layout before Start runs.
        rectTransform = GetComponent<RectTransform>();
        initialPosition = rectTransform.transform.localPosition;

    }

    /// <summary>
    /// Esconde las 3 posibles flechas del indicador
    /// </summary>
    public void Hide()
    {
        imageLeft.enabled = false;
        imageRight.enabled = false;
        imageDown.enabled = false;
    }

    /// <summary>
    /// Activa una de las 3 flechas según la posición del jugador que señala.
    /// </summary>
    public void Show(bool left, bool down)
    {
        // When down is shown both side arrows are turned off, and any side arrow is turned off
        // again by Hide once the target is visible.
        if (down)
        {
            imageLeft.enabled = false;
            imageRight.enabled = false;
            imageDown.enabled = true;
        }
        else if (left)
        {
            imageLeft.enabled = true;
            imageRight.enabled = false;
            imageDown.enabled = false;
        }
        else
        {
            imageRight.enabled = true;
            imageLeft.enabled = false;
            imageDown.enabled = false;
        }

    }

    /// <summary>
    /// Asigna el jugador del indicador. Puede ser un jugador u otro tipo de objetivo a seguir. 
    /// </summary>
    public void setPlayer(GameObject playerParam)
    {
        player = playerParam;
        // The target must have this exact child hierarchy and a GamePlayer whose manager has a
        // GameCamera, otherwise Find or GetComponent returns null and the lines below fail.
        meshRenderer = player.transform.Find("T-Pose_player(Clone)/polySurface191/").GetComponent<SkinnedMeshRenderer>();
        gameCam = player.GetComponent<GamePlayer>().manager.GameCamera;
        realCamera = (gameCam.gameObject).GetComponent<Camera>();
        playerCollider = player.transform.Find("T-Pose_player(Clone)/Areas/Feet/").GetComponent<BoxCollider>();
        // Hiding here clears any arrow still showing for the previous target until the next Update
        // decides again.
        Hide();
    }

    /// <summary>
    /// Eliminar el jugador del indicador, para cuando no aparezca este siga estando.
    /// </summary>
    public void unSetPlayer()
    {
        player = null;
        Hide();
    }

    /// <summary>
    /// Comprueba si lo que se señala está visible en pantalla y lo muestra o no
    /// </summary>
    /// <returns></returns>
    public bool IsVisible()
    {
        // The planes come from the camera the GameCamera sits on, so visibility is tested against
        // what that player's viewport actually renders.
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(realCamera);

        // Only the feet box collider is tested, so the target counts as on screen as soon as its
        // feet bounds touch the frustum, even if the body is cut off.
        if (GeometryUtility.TestPlanesAABB(planes, playerCollider.bounds))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Usado para mover el indicador según la posición del jugador y actualizar su visibilidad
    /// </summary>
    void Update () {
        if (player != null && !IsVisible())
        {
            
            // Down takes precedence over left or right. Left means the target is less than 10
            // units to the right of the camera in x, and down means its z is below -30.4.
            Show( (player.transform.position.x - gameCam.transform.position.x)<10,
                (player.transform.position.z) < -30.4f);
        }
        else
        {
            Hide();
        }

        if (player != null)
        {
            if (imageLeft.enabled || imageRight.enabled)
            {
                // Resetting to the start position first keeps the axis not being driven at its
                // original value instead of carrying over the last frame's offset.
                rectTransform.localPosition = initialPosition;
                Vector3 v = rectTransform.localPosition;
                // The side arrow follows the target's depth, for example z 3 puts it at y 30 and z
                // -2 at y -20.
                v.y = player.transform.position.z * 10;
                rectTransform.localPosition = v;
            }
        }

        if (player != null)
        {
            if (imageDown.enabled)
            {
                rectTransform.localPosition = initialPosition;
                Vector3 v = rectTransform.localPosition;
                // The x offset from the camera is clamped to -15..15 and mapped onto -900..500, so
                // an offset of 0 gives -200 and anything past 15 stays at 500.
                v.x = Mathf.LerpUnclamped(-900, 500, Mathf.InverseLerp(-15, 15, (player.transform.position - gameCam.transform.position).x)); 
                rectTransform.localPosition = v;
            }
        }
	}
}
