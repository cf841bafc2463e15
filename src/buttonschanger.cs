/*
 * Shows the on-screen button prompts that match the input device in use: keyboard, Xbox-style or
 * DualShock. updateInputs hides every prompt group and then shows one. It runs at Start, on each
 * controller connect or disconnect, and from Update whenever a player presses a joystick or
 * keyboard button.
 */
using UnityEngine;

public class buttonschanger : MonoBehaviour
{

    public GameObject[] xboxButtons;
    public GameObject[] psxButtons;
    public GameObject[] switchButtons;
    public GameObject[] keyboardButtons;
   

    // Start is called before the first frame update
    void Start()
    {
        Rewired.ReInput.ControllerConnectedEvent += updateInputs;
        Rewired.ReInput.ControllerDisconnectedEvent += updateInputs;
        // Start has no real event, so it builds one for id 0 to pick the initial prompts.
        Rewired.ControllerStatusChangedEventArgs args = new Rewired.ControllerStatusChangedEventArgs("name",0, Rewired.ControllerType.Joystick);
        updateInputs(args);

    }

    void OnDestroy()
    {
        Rewired.ReInput.ControllerConnectedEvent -= updateInputs;
        Rewired.ReInput.ControllerDisconnectedEvent -= updateInputs;
    }

    void updateInputs(Rewired.ControllerStatusChangedEventArgs obj){
        for (int i = 0; i < xboxButtons.Length; i++)
        {
            xboxButtons[i].SetActive(false);    
        }
        for (int i = 0; i < psxButtons.Length; i++)
        {
            psxButtons[i].SetActive(false);    
        }
        for (int i = 0; i < keyboardButtons.Length; i++)
        {
            keyboardButtons[i].SetActive(false);    
        }

        for (int i = 0; i < switchButtons.Length; i++)
        {
            switchButtons[i].SetActive(false);    
        }
        // controllerId is used as a player index here; the args built in Update carry the player's
        // index.
        Rewired.Player player = Rewired.ReInput.players.GetPlayer(obj.controllerId);
        if(obj.name == "keyboard"){
            for (int i = 0; i < keyboardButtons.Length; i++)
            {
                keyboardButtons[i].SetActive(true);  
            }
            return;
        }
        if(player != null && player.controllers.joystickCount > 0){
            // The player's first joystick decides: a name containing "XInput" shows Xbox prompts,
            // "Sony DualShock" shows PlayStation prompts, and any other name also shows Xbox
            // prompts.
            if(player.controllers.Joysticks[0].name.Contains("XInput")){
                for (int i = 0; i < xboxButtons.Length; i++)
                {
                    xboxButtons[i].SetActive(true);    
                }
            } else if (player.controllers.Joysticks[0].name.Contains("Sony DualShock")) {
                
                for (int i = 0; i < psxButtons.Length; i++)
                {
                    psxButtons[i].SetActive(true);    
                }
            }else{
                for (int i = 0; i < xboxButtons.Length; i++)
                {
                    xboxButtons[i].SetActive(true);    
                }
            }   

        } else {
            // When there is no player or no joystick for that id, keyboard prompts are shown.
            for (int i = 0; i < keyboardButtons.Length; i++)
            {
                keyboardButtons[i].SetActive(true);    
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < Rewired.ReInput.players.playerCount; i++)
        {
            Rewired.Player player = Rewired.ReInput.players.GetPlayer(i);
            // For the same player a joystick press wins over the keyboard, because continue skips
            // the keyboard check; while a button is held, the prompts are rebuilt every frame.
            if(player.controllers.joystickCount > 0 &&player.controllers.Joysticks[0].GetAnyButton()){
          

                Rewired.ControllerStatusChangedEventArgs args = new Rewired.ControllerStatusChangedEventArgs("joystick",i, Rewired.ControllerType.Joystick);
                updateInputs(args);
                continue;
            }
             
            

            
             if(player.controllers.Keyboard.GetAnyButton()){
                
                 Rewired.ControllerStatusChangedEventArgs args = new Rewired.ControllerStatusChangedEventArgs("keyboard",i, Rewired.ControllerType.Joystick);
                updateInputs(args);
                continue;
             }
        }
        
        
        
    }
}
