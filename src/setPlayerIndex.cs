/*
 * In Awake, passes the inspector index to the GamePlayer on the same object, and the team as well
 * when setTeam is on.
 */
using UnityEngine;

public class setPlayerIndex : MonoBehaviour
{
    public int index;
    GamePlayer gameplayer;

    public bool setTeam = false;
    public int team = 0;

    void Awake()
    {
        gameplayer = GetComponent<GamePlayer>();

        gameplayer.SetIndex(index);

        if (setTeam)
        {
            gameplayer.SetTeam(team, 0, false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
