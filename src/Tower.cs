/*
 * Marks the tower as fallen once the z rotation of the object it sits on leans past 45 degrees
 * either way. It plays a wobble sound once per lean of more than 10 degrees that stays short of a
 * fall.
 */
using UnityEngine;

public class Tower : MonoBehaviour
{
    public bool IsFallen;

    float maxAngleRight;
    float maxAngleLeft;
    float _lastAngle;
    private AudioSource _audioSource;

	// Use this for initialization
	void Start ()
    {
        IsFallen = false;
        maxAngleLeft = 45;
        maxAngleRight = 315;
        _audioSource = null;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Euler z lies in 0 to 360, so values above 180 mean a clockwise lean and 315 equals 45
        // degrees right.
        float angle = transform.rotation.eulerAngles.z;

        if (angle > 180.0f)
        {
            //Right
            if (transform.rotation.eulerAngles.z < maxAngleRight)
            {
                // Update never clears IsFallen again, so a fall is permanent for this component.
                IsFallen = true;
            }

            if (transform.rotation.eulerAngles.z < 350 && !IsFallen)
            {
                CheckPlayAudio();
            }
            else
            {
                // Returning upright or falling clears the source, so a later lean plays the sound
                // again.
                ResetAudio();
            }
        }
        else
        {
            //Left
            if (transform.rotation.eulerAngles.z > maxAngleLeft)
            {
                IsFallen = true;
            }

            if (transform.rotation.eulerAngles.z > 10 && !IsFallen)
            {
                CheckPlayAudio();
            }
            else
            {
                ResetAudio();
            }
        }
    }

    private void CheckPlayAudio()
    {
        if (_audioSource == null)
        {
            // The stored source stops repeat plays on every frame of the same lean.
            _audioSource = AudioPlayer.GetInstance().PlaySound("towerWobbles", false, 1);
        }
    }

    private void ResetAudio()
    {
        _audioSource = null;
    }
}
