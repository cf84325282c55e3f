/*
 * Runs the cat-throwing loop each frame unless the menu is shown. It keeps one current cat spawned
 * from the prefab at this object's position. A mouse press records where the drag began, and the
 * release turns the drag into a force on the cat, while an arrow previews the throw in between. A
 * loss or a fallen tower kills every cat, waits until none is visible, destroys them and opens the
 * game-over menu. The idle timer makes a resting cat hop.
 */
using UnityEngine;

public class SpawnScript : MonoBehaviour
{
    public GameObject CatPrefab;
    public float ThrowPower;
    public float MinArrowLength;
    public float MinMagnitude;
    public float MaxMagnitude;
    /// <summary>
    /// Seconds without aiming between idle hops of the current cat.
    /// </summary>
    public float IdleJumpTimer = 8.0f;

    private GameObject _currentCat;
    private Vector3 _catDefaultPosition;
    private Vector3 _arrowDefaultPosition;
    private Transform _arrowTransform;
    private AimingArrow _arrowComponent;
    private bool _isAiming;
    private bool _isCanceled;
    /// <summary>
    /// True from the moment all cats are killed until their objects are destroyed and the game-over
    /// menu is shown.
    /// </summary>
    private bool _waitForEnd;
    private float _timer;
    /// <summary>
    /// Holds the press position in screen pixels while aiming, then is overwritten with the throw
    /// vector on release.
    /// </summary>
    private Vector2 _pushPoint = Vector2.zero;
    private Tower _tower;
    /// <summary>
    /// Arrow angle frozen while the drag length stays between 4 and 10, so small hand jitter does
    /// not swing the arrow.
    /// </summary>
    private float _firstAngle;
    private bool _gotfirstAngle;

    /// <summary>
    /// Set in Awake, so the most recently awakened spawner is the one returned.
    /// </summary>
    private static SpawnScript _instance;
    public static SpawnScript Instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
        Application.targetFrameRate = 60;
    }

    // Use this for initialization
    void Start()
    {
        _tower = null;

        // Expects a child named Arrow carrying an AimingArrow, and stores its world position as
        // the base for later horizontal shifts.
        _arrowTransform = transform.FindChild("Arrow");
        _arrowComponent = _arrowTransform.GetComponent<AimingArrow>();
        _arrowDefaultPosition = _arrowTransform.position;

        _arrowTransform.gameObject.SetActive(false);

        _isAiming = false;
        _isCanceled = false;
        _waitForEnd = false;

        _firstAngle = 0.0f;
        _gotfirstAngle = false;

        // Objects on the Podest and Tower layers pass through each other.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Podest"), LayerMask.NameToLayer("Tower"), true);
    }

    void OnEnable()
	{

	}

	void OnDisable()
	{

	}

    // Update is called once per frame
    void Update()
    {
        // Skips everything, including the idle timer and the game-over checks, while the menu is
        // open.
        if(MenuManager.Instance.ShowMenu)
        {
            return;
        }

        GameObject currentCat = _currentCat;
        
        if (currentCat == null)
        {
            _currentCat = InstantiateNewCat();
            currentCat = _currentCat;
            _catDefaultPosition = currentCat.transform.position;
        }

        CatScript catScript = (CatScript)currentCat.GetComponent(typeof(CatScript));
        // After a new cat is spawned below, the locals still point at the landed cat for the rest
        // of this frame.
        if (catScript.isOnTower())
        {
            if(_tower == null)
            {
                // Only the first cat to land gets a Tower component, so the fall checks follow
                // that cat's rotation.
                _tower = catScript.gameObject.AddComponent<Tower>();
            }

            _currentCat = InstantiateNewCat();
        }

        if (!_isCanceled)
        {
            if (Input.GetKeyDown(KeyCode.Mouse0) && !catScript.isFlying())
            {
                _pushPoint.x = Input.mousePosition.x;
                _pushPoint.y = Input.mousePosition.y;
                _isAiming = true;
            }
            else if (Input.GetKeyUp(KeyCode.Mouse0) && !catScript.isFlying())
            {
                // The aim vector runs from the current mouse position back to the press point, so
                // it points opposite the drag.
                _pushPoint = this.GetCurrentAimVector();

                bool invalidMagnitude = false;
                if (_pushPoint.magnitude > MaxMagnitude)
                {
                    _pushPoint = _pushPoint.normalized * MaxMagnitude;
                }

                if(_pushPoint.magnitude < MinMagnitude)
                {
                    invalidMagnitude = true;
                }

                float currentAngle = GetAimAngle(_pushPoint);
                // GetAimAngle counts counterclockwise from straight up. 90 points left, 180 points
                // down and 270 points right, so this range rejects throws that point sideways or
                // downward.
                if(currentAngle <= 280 && currentAngle >= 90)
                {
                    invalidMagnitude = true;
                }

                // The rotation is picked on every release but applied only to a valid throw made
                // while the podium count is above zero.
                int randomRotation = Random.Range(25, -25);
                if (!invalidMagnitude)
                {
                    AudioPlayer.GetInstance().PlaySound("catLunched",1);
                    catScript.setForce(_pushPoint);
                    if(CatScript.GetCatPodiumCount() > 0)
                    {
                        catScript.rotate(randomRotation);
                    }
                }
                _isAiming = false;
            }
        }
        else if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            _isCanceled = false;
        }

        // Dragging to within 4 pixels of a screen edge cancels the aim.
        if(_isAiming && isTouchingScreenBorder())
        {
            _isCanceled = true;
            _isAiming = false;
        }

        if (_isAiming && !_waitForEnd)
        {
            Vector2 aimVector = GetCurrentAimVector();

            bool hideArrow = false;
            bool fixAngle = false;
            // Below a length of 4 the arrow is hidden. From 4 up to 10 its angle is frozen.
            if (aimVector.magnitude < 4.0f)
            {
                hideArrow = true;
            }
            else if(aimVector.magnitude < 10.0f)
            {
                fixAngle = true;
            }

            // A zero vector is replaced by straight up so the scaling below has a direction to
            // keep.
            if(aimVector.magnitude == 0)
            {
                aimVector = new Vector2(0.0f, 1.0f);
            }

            // The length is clamped for display only. A vector shorter than MinArrowLength is
            // stretched to that length in the same direction.
            if (aimVector.magnitude > MaxMagnitude)
            {
                aimVector = aimVector.normalized * MaxMagnitude;
            }
            else if (aimVector.magnitude < MinArrowLength)
            {
                aimVector = aimVector.normalized * MinArrowLength;
            }

            _arrowComponent.Length = aimVector.magnitude * 0.01f;

            float angle = GetAimAngle(aimVector);
            if (fixAngle)
            {
                if (!_gotfirstAngle)
                {
                    _firstAngle = angle;
                    _gotfirstAngle = true;
                }
                angle = _firstAngle;
            }
            else
            {
                // Leaving the 4 to 10 band in either direction lets the next entry capture a fresh
                // angle.
                _gotfirstAngle = false;
            }

            // The release check uses the live angle, so a frozen arrow can show a different
            // validity than the actual throw.
            bool isValid = true;
            if(angle <= 280 && angle >= 90)
            {
                isValid = false;
            }

            _arrowComponent.SetValid(isValid);
            _arrowTransform.eulerAngles = new Vector3(0.0f, 0.0f, angle);
            // Moves the arrow sideways by the cat's horizontal offset from where it spawned, and
            // keeps the arrow's height and depth.
            _arrowTransform.position = new Vector3(_arrowDefaultPosition.x - (_catDefaultPosition.x - currentCat.transform.position.x), _arrowTransform.transform.position.y, _arrowTransform.transform.position.z);

            if (!hideArrow)
            {
                _arrowComponent.UpdateGeometry();
                _arrowTransform.gameObject.SetActive(true);
            }
            else
            {
                _arrowTransform.gameObject.SetActive(false);
            }
        }
        else
        {
            _arrowTransform.gameObject.SetActive(false);
        }


        bool fallen = false;
        if(_tower != null)
        {
            fallen = _tower.IsFallen;
        }
        // Kills the cats only once, because _waitForEnd then blocks this branch.
        if (CatScript.IsLost || fallen)
        {
            if (!_waitForEnd)
            {
                _arrowTransform.gameObject.SetActive(false);
                KillAllCats();

                _waitForEnd = true;
            }
        }

        if(_waitForEnd)
        {
            // The game ends only once no cat's sprite is visible to any camera.
            bool killAnimFinished = isKillAnimationFinished();
            if(killAnimFinished)
            {
                // Clearing _currentCat makes the next unpaused frame spawn a fresh cat.
                _tower = null;
                _currentCat = null;
                CatScript.ResetPodiumCount();
                destroyCatObjects();

                MenuManager.Instance.ShowGameOverMenu();
                _waitForEnd = false;
            }
        }
        
        if(!_isAiming)
        {
            _timer += Time.deltaTime;
            if (_timer >= IdleJumpTimer)
            {
                // Subtracting instead of zeroing keeps any overshoot, so hops stay on an even
                // interval.
                _timer -= IdleJumpTimer;
                catScript.setForce(new Vector2(0, 20));
            }

        }
        else
        {
            _timer = 0.0f;
        }
    }

    /// <summary>
    /// Advances the idle timer and wraps it the same way as Update, but without the hop.
    /// </summary>
    private void UpdateTimer()
    {

        _timer += Time.deltaTime;
        if (_timer >= IdleJumpTimer)
        {
            _timer -= IdleJumpTimer;
        }
    }

    private void HandleInput()
    {
    }

    /// <summary>
    /// For example, a press at (500,300) and the mouse at (400,200) on a 1000x800 screen with
    /// ThrowPower 100 give (10, 12.5).
    /// </summary>
    private Vector2 GetCurrentAimVector()
    {
        Vector2 aimVector;

        aimVector.x = (_pushPoint.x - Input.mousePosition.x) / Screen.width * ThrowPower;
        aimVector.y = (_pushPoint.y - Input.mousePosition.y) / Screen.height * ThrowPower;
        return aimVector;
    }

    private bool isTouchingScreenBorder()
    {
        int allowedDistance = 4;
        if(Input.mousePosition.x < allowedDistance || Screen.width - Input.mousePosition.x < allowedDistance)
        {
            return true;
        }

        if (Input.mousePosition.y < allowedDistance || Screen.height - Input.mousePosition.y < allowedDistance)
        {
            return true;
        }
        return false;
    }

    private float GetAimAngle(Vector2 aimVector)
    {
        Vector2 verticalLine = new Vector2(0.0f, 1.0f);

        // Vector2.Angle is unsigned. The cross product's z is the negated x of the aim, so it is
        // positive for leftward aims.
        float result = Vector2.Angle(verticalLine, aimVector.normalized);

        if (Vector3.Cross(verticalLine, aimVector.normalized).z > 0.0f)
        {
            // After both flips, left aims keep the unsigned angle and right aims get 360 minus it.
            // (1,0) gives 270, (-1,0) gives 90 and (0,1) gives 360.
            result = 360.0f - result;
        }
        result = 360 - result;
        return result;
    }

    private void KillAllCats()
    {
        AudioPlayer.GetInstance().PlaySound("towerCrashes", 1);
        GameObject[] cats = GameObject.FindGameObjectsWithTag("Cat");
        foreach (GameObject cat in cats)
        {
            CatScript script = (CatScript)cat.GetComponent(typeof(CatScript));
            script.Kill();
        }
    }

    private GameObject InstantiateNewCat()
    {
        GameObject result = Instantiate(CatPrefab, this.gameObject.transform.position, Quaternion.identity) as GameObject;
        return result;
    }

    /// <summary>
    /// Returns true when no cat-tagged object is visible, including when there are none.
    /// </summary>
    private bool isKillAnimationFinished()
    {
        bool result = true;
        GameObject[] cats = GameObject.FindGameObjectsWithTag("Cat");
        foreach (GameObject catObject in cats)
        {
            if (catObject.GetComponent<CatScript>().SpriteRenderer.isVisible)
            {
                result = false;
            }
        }
        return result;
    }

    private void destroyCatObjects()
    {
        GameObject[] cats = GameObject.FindGameObjectsWithTag("Cat");
        foreach (GameObject catObject in cats)
        {
            Destroy(catObject);
        }
    }

    /// <summary>
    /// Leaves _isCanceled, the tower and the current cat unchanged.
    /// </summary>
    public void Reset()
    {
        _timer = 0.0f;
        _isAiming = false;
        _waitForEnd = false;
    }
}
