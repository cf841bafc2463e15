using System.Runtime.InteropServices.ComTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
//Script para cambiar entre camaras
public class CameraManager : MonoBehaviour
{
    [SerializeField] private string[] CamerasTags;
    [SerializeField] private bool[] NavegableCameras;
    public Camera[] Cameras;
    [SerializeField] private int selectedCamera;
    [SerializeField]  private stadiumManager StadiumManager;
    [SerializeField] UnityEngine.PostProcessing.PostProcessingProfile postProcessingProfile;
    [SerializeField] controllersManager controlMan;
    
    private IEnumerator Start() {
        selectedCamera = 0;
        yield return SimpleGameManager.Instance.stadium;
        UnityEngine.PostProcessing.PostProcessingProfile profile = postProcessingProfile;
        matchData.LightType lightType = StadiumManager.lightType;
        matchData.Weather weatherType = StadiumManager.weatherType;
        List<Camera> listAux = new List<Camera>();
        for (int i = 0; i < CamerasTags.Length; i++)
        {
            GameObject cam = GameObject.FindGameObjectWithTag(CamerasTags[i]);
            if(cam != null){
                listAux.Add(cam.GetComponent<Camera>());
            } else listAux.Add(null);
        }
        Cameras = listAux.ToArray();  
        //get stadium's postprocessing
        if(SimpleGameManager.Instance.stadium != null && !SimpleGameManager.Instance.tutorial){
                profile = SimpleGameManager.Instance.stadium.stadiumNormalPostProc;
        }      
        foreach (Camera camera in Cameras)
        {
            if(camera != null)
                camera.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile = profile;
        }
    }
    

    public void PreviousCam(bool onlyNavegable = true){
        do
        {
            selectedCamera --;
            if(selectedCamera < 0){
                selectedCamera = Cameras.Length -1;
            }
        } while (onlyNavegable && !NavegableCameras[selectedCamera]);
        for (int i = 0; i < Cameras.Length; i++)
        {
            if(Cameras[i] != null)
                Cameras[i].enabled = false;
        }

        if(Cameras[selectedCamera] != null)
            Cameras[selectedCamera].enabled = true;
    }

    public void NextCam(bool onlyNavegable){
        do
        {
            selectedCamera ++;
            if(selectedCamera > Cameras.Length -1){
                selectedCamera = 0;
            }
        } while (onlyNavegable && !NavegableCameras[selectedCamera]);
        for (int i = 0; i < Cameras.Length; i++)
        {
            if(Cameras[i] != null)
                Cameras[i].enabled = false;
        }

        if(Cameras[selectedCamera] != null)
            Cameras[selectedCamera].enabled = true;
    }

    public void changeToCam(string cameraTag)
    {
        for (int i = 0; i < CamerasTags.Length; i++)
        {
            if(Cameras[i] != null){
                if (CamerasTags[i] == cameraTag)
                {
                    Cameras[i].enabled = true;
                }
                else
                {
                    Cameras[i].enabled = false;
                }
            }
        }
    }

    public void ReturnToMainCamera()
    {
        changeToCam("MainCamera");
    }

    #if UNITY_EDITOR

    public void CamerasSettings()
    {
        CamerasTags = new string[Cameras.Length];
        for (int i = 0; i < CamerasTags.Length; i++)
        {
            CamerasTags[i] = Cameras[i].tag;
        }
    }

    #endif
    //Cambiar los filtros de cámara, poner y quitar VHS
    public void SetFilters(matchData.Filter filter){
        for (int i = 0; i < Cameras.Length; i++)
        {
            if(Cameras[i]!=null){
                postVHSPro [] vhspro;
                OLDTVFilter3 oldTV;
                if(CamerasTags[i] == "MainCamera"){
                    vhspro = Cameras[i].transform.GetChild(0).GetComponents<postVHSPro>();
                    oldTV = Cameras[i].transform.GetChild(0).GetComponent<OLDTVFilter3>();
                } else {
                    vhspro = Cameras[i].GetComponents<postVHSPro>();
                    oldTV = Cameras[i].GetComponent<OLDTVFilter3>();
                }
                if(filter == matchData.Filter.off){
                    vhspro[0].enabled = false;
                    vhspro[1].enabled = false;
                    oldTV.enabled = false;
                }else if (filter == matchData.Filter.vhs){
                    
                    vhspro[0].enabled = true;
                    vhspro[1].enabled = false;
                    oldTV.enabled = false;
                }else if (filter == matchData.Filter.arcade){
                    vhspro[0].enabled = false;
                    vhspro[1].enabled = true;
                    oldTV.enabled = true;
                }
            }
        }
    }
    void Update()
    {
        if(SimpleGameManager.Instance.debugMode){//Parte para debuggear, es para cambiar entre cámaras desde gameplay
            for (int i = 0; i < controlMan.connectedCount; i++)
            {
                Player p = ReInput.players.GetPlayer(0);

                if(p.GetButtonDown("R3Button")){
                    NextCam(true);
                }
            }
            
            
            if(Input.GetKeyDown(KeyCode.PageDown)){
                PreviousCam(false);

            }
            if (Input.GetKeyDown(KeyCode.PageUp))
            {
                NextCam(false);
            }
        }
       
    }
    
}
