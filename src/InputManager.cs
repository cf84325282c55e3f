/*
 * Singleton that, unless BlockInputs is set, checks each frame for the back key and sends the
 * Android activity to the background through UnityPlayer's currentActivity. Mouse presses and
 * releases are checked but do nothing.
 */
using UnityEngine;

public class InputManager : MonoBehaviour 
{
	static InputManager _instance = null;
    private bool _blockInputs; 

    public static InputManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool BlockInputs
    {
        get 
        { 
            return _blockInputs; 
        }
        set 
        { 
            _blockInputs = value; 
        }
    }
	
	// Use this for initialization
	void Awake ()
	{
		_instance = this;
	}
	
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{		
		// While blocked, the back key is ignored as well.
		if (_blockInputs) 
		return;
		
		if (Input.GetKeyDown (KeyCode.Escape))
		{
		   	AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");				
			AndroidJavaObject activity = unityPlayer.GetStatic < AndroidJavaObject > ("currentActivity");
			
			activity.Call<bool>("moveTaskToBack", true);
		}
		
		if (Input.GetKeyDown (KeyCode.Mouse0))
		{
		}
		
		if (Input.GetKeyUp(KeyCode.Mouse0))
		{
		}
	}
}
