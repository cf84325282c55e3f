/*
 * Keeps a vertical strip of background tiles stacked upward, with at most two alive at once. Start
 * and Reset place two tiles at heights 0 and BackgroundHeight. CheckBackground adds the next tile
 * once no renderer of the lowest tile is visible, and Optimize then destroys that lowest tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
    static BackgroundManager _instance = null;

    public static BackgroundManager Instance
    {
        get
        {
            return _instance;
        }
    }
	public int BackgroundHeight;
	public GameObject BackgroundPrefab;
	
    private int _backgroundCount;
	private List<GameObject> _backgroundGameObjectList;

    void Awake() 
	{
        _instance = this;
    }
	
	void Start ()
	{
		_backgroundGameObjectList = new List<GameObject>();
		_backgroundCount = 0;
		
		InstantiateBackground();
		InstantiateBackground();
	}
	
	private void InstantiateBackground()
	{
		// Tile n sits at y = n * BackgroundHeight; with a height of 10 the third tile goes to y =
		// 20.
		GameObject backgroundGo = Instantiate(BackgroundPrefab, new Vector3(0, _backgroundCount * BackgroundHeight, 0), Quaternion.identity) as GameObject;
		backgroundGo.transform.parent = this.gameObject.transform;
		_backgroundGameObjectList.Add(backgroundGo);
		_backgroundCount ++;
		Optimize();
	}
	
	void Optimize ()
	{
		if(_backgroundGameObjectList.Count > 2)
		{
			Destroy(_backgroundGameObjectList[0]);
			_backgroundGameObjectList.RemoveAt(0);
		}
	}
	
	public void CheckBackground()
	{
		Renderer[] renderers = _backgroundGameObjectList[0].GetComponentsInChildren<Renderer>();
		bool visible = false;
		foreach(Renderer renderer in renderers)
		{
			if(renderer.isVisible)
				visible = true;
		}
		
		if(visible == false)
		{
			InstantiateBackground();
		}
	}
	
	public void Reset()
	{
		// Counting restarts at zero so the new pair begins again at the bottom.
		_backgroundCount = 0;
		foreach(GameObject go in _backgroundGameObjectList)
		{
			Destroy(go);
		}
		_backgroundGameObjectList.Clear();
		
		InstantiateBackground();
		InstantiateBackground();
	}
}
