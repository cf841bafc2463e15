using UnityEngine;

/// <summary>
/// Applies one player recipe from a country to the skinner in Start.
/// </summary>
public class skinnerSetter : MonoBehaviour
{
    public ScriptableCountry country;// receta del pais al cual escojo al jugador
    public int indiceJugador; //indice en el array de la receta cuando country = receta de country
    public skinner sk;// variable donde guardo el scripts que esta adelante
    public Transform player;//variable player


    void Start()
    {
        // indiceJugador must be a valid index into country.jugador.
        sk.setupMainMenu(country.jugador[indiceJugador]);
    }


    // Update is called once per frame
    void Update()
    {
    }
}
