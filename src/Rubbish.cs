using UnityEngine;

public class Rubbish : MonoBehaviour
{
    public int rubbishID;
    /// <summary>
    /// Public fields serialize anyway, so this attribute changes nothing for coins.
    /// </summary>
    [SerializeField]
    public int coins;
    public int rare;
    public int IndexNum;
	private bool isHover;
    private GameObject uiCamera;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

	void OnHover(){
	}

	void OnCleanOut(){

	}
}
