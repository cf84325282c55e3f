/*
 * Drives one flung cat: launching it, judging what it hits, and scoring or flagging a loss.
 * HighestCatPosition, IsLost and the podium counter are static and so shared by all cats; only the
 * first cat to touch the podium starts the tower. A cat landing on the podium or a tower cat is
 * marked on the tower, scores and moves to the Tower layer. Hitting the ground, any untagged
 * object, the podium as a later cat, or leaving x between -5 and 5 while flying sets IsLost.
 */
using UnityEngine;
using System.Timers;

public class CatScript : MonoBehaviour 
{
	public Renderer SpriteRenderer;
	
	private Rigidbody2D _rigidbody2D;
	
	private bool _onTower = false;
	private bool _onBase = false;
	
	public float MassFactor = 0.2f;
	
	private bool _isFlying = false;
	
	public static Vector3 HighestCatPosition = Vector3.zero;
	public static bool IsLost = false;
    private static int s_catPodiumCount = 0;

	private Transform _spriteTransform;
	
	// Use this for initialization
	void Start ()
	{
		_rigidbody2D = gameObject.GetComponent<Rigidbody2D>();
		_spriteTransform = this.transform.Find("Sprite");
	}

    public static void ResetPodiumCount()
    {
        s_catPodiumCount = 0;
    }

    public static int GetCatPodiumCount()
    {
        return s_catPodiumCount;
    }

    /// <summary>
    /// True for any tower cat while exactly one podium hit is counted; a second podium hit makes
    /// the count 2 and this false.
    /// </summary>
    public bool TowerCreationNeeded()
    {
        return _onTower && s_catPodiumCount == 1;
    }

	public bool isOnTower()
	{
		return _onTower;
	}
	
	public bool isOnBase()
	{
		return _onBase;
	}
	
	public bool isFlying()
	{
		return _isFlying;
	}
	
	public void setForce(Vector2 force)
	{
		if(_rigidbody2D == null)
			return;
		
		// The horizontal push is cut to three quarters: (8, 12) becomes (6, 12).
		force.x = force.x * .75f;
		
		_rigidbody2D.AddForce(force, ForceMode2D.Impulse);
		
		_isFlying = true;

		// Stronger throws raise the second argument: a force of magnitude 20 passes 0.6 + 0.2 =
		// 0.8.
		AudioPlayer.GetInstance().PlaySound("meeow", .6f + force.magnitude / 100);
	}
	
	public void rotate(float angle)
	{
		_spriteTransform.Rotate(0, 0, angle);
	}
	
	void Update()
	{
		if(_isFlying)
		{
			if(transform.position.x > 5 || transform.position.x < -5)
			{
				IsLost = true;
			}	
		}
	}
	
	void OnCollisionEnter2D(Collision2D collider)
	{
		if(collider.gameObject.tag == "Ground")
		{
			AudioPlayer.GetInstance().PlaySound("catLandedGround", 1f);
			IsLost = true;
			return;
		}
		
		// The ground check comes first, so a tower cat can still be lost, but it ignores every
		// other hit and cannot score twice.
		if(_onTower)
		{
			return;
		}
		
		
		if(collider.gameObject.tag == "Podium")
		{
			HandleCollisionWithPodium(collider);
		}		
		else if(collider.gameObject.tag == "Cat")
		{
			HandleCollisionWithCatTower(collider);
		}
		else if(collider.gameObject.tag == "Plattform")
		{
			HandleCollisionWithBase(collider);			
		}
		else
		{
			IsLost = true;
		}
	}

    private void SetCatOnTower()
    {
        AudioPlayer.GetInstance().PlaySound("catLanded", 1f);
        _onTower = true;
        RaiseScore();
        HighestCatPosition = gameObject.transform.position;
        gameObject.layer = LayerMask.NameToLayer("Tower");
    }
	
	void HandleCollisionWithCatTower(Collision2D collider)
	{
		// Touching the tower without having been launched counts as lost.
		if(_isFlying == false)
		{
			IsLost = true;
			return;
		}
		if(_rigidbody2D != null)
		{
			// The cat becomes a child of the hit cat, whose mass grows by a MassFactor share: mass
			// 1 with factor 0.2 adds 0.2.
			this.transform.parent = collider.transform;
			transform.parent.gameObject.GetComponent<Rigidbody2D>().mass += _rigidbody2D.mass * MassFactor;
			Destroy(_rigidbody2D);
			_rigidbody2D = null;
		}
		
		SetCatOnTower();
	}
	
	void HandleCollisionWithPodium(Collision2D collider)
	{
        s_catPodiumCount++;

        if (s_catPodiumCount == 1)
        {
            // The first podium cat gets free rotation before it is marked on the tower.
            gameObject.GetComponent<Rigidbody2D>().freezeRotation = false;
            SetCatOnTower();
        }
        else
        {
            IsLost = true; 
        }
	}
	
	void HandleCollisionWithBase(Collision2D collider)
	{
		_onBase = true;
		_isFlying = false;
	}
	
	void RaiseScore()
	{
		ScoreManager.Instance.IncreaseScore();
		Podest.Instance.IncreaseCounter();
	}

	public void Kill()
	{
		// The cat is detached and stops colliding; if still visible it gets an existing or new
		// body of mass 7 and an impulse of 15 to 20 up and -10 to 10 sideways.
		transform.parent = null;
		BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();
		collider.enabled = false;
		
		if(SpriteRenderer.isVisible)
		{
			if(_rigidbody2D == null)
			{
				_rigidbody2D = (Rigidbody2D)gameObject.AddComponent(typeof(Rigidbody2D));
			}
            
            _rigidbody2D.mass = 7;
            
            Vector2 force;
            force.y = Random.Range(15f, 20f);
            force.x = Random.Range(-10f, 10f);
            
            _rigidbody2D.AddForce(force, ForceMode2D.Impulse);
		}
		
		// The shared height and loss flag are cleared so the next round starts fresh.
		HighestCatPosition = Vector3.zero;
		IsLost = false; 
	}
}
