/*
 * Puts one texture from ballTextures on the three texture slots of the ball's material, either at
 * Start from the match's chosen ball or after a delay through loadTextureInSeconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ballTextureLoader : MonoBehaviour
{
    [SerializeField] Texture[] ballTextures;
    void Start()
    {
        // A negative Ball choice leaves the material's textures unchanged.
        if(Singleton<matchData>.Instance.Ball >= 0){
            GetComponent<MeshRenderer>().material.SetTexture("_BaseMap",ballTextures[Singleton<matchData>.Instance.Ball]);
            GetComponent<MeshRenderer>().material.SetTexture("_1st_ShadeMap",ballTextures[Singleton<matchData>.Instance.Ball]);
            GetComponent<MeshRenderer>().material.SetTexture("_2nd_ShadeMap",ballTextures[Singleton<matchData>.Instance.Ball]);
        } 
    }

    public IEnumerator loadTextureInSeconds(int numtexture,float time){
        yield return new WaitForSeconds(time);
        // Unlike Start, this index is offset by one: numtexture 0 selects ballTextures[1], so
        // numtexture must stay below ballTextures.Length - 1.
        GetComponent<MeshRenderer>().material.SetTexture("_BaseMap",ballTextures[numtexture+1]);
        GetComponent<MeshRenderer>().material.SetTexture("_1st_ShadeMap",ballTextures[numtexture+1]);
        GetComponent<MeshRenderer>().material.SetTexture("_2nd_ShadeMap",ballTextures[numtexture+1]);

    }
    
    // Update is called once per frame
    void Update()
    {
    }
}
