//Required Libraries
using UnityEngine;

public class OpenURL : MonoBehaviour //This script was not utilized but can handle opening URLs as desired.
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Public with one string parameter, so a button's OnClick event can pass the URL.
    /// </summary>
    public void openURL(string URL)
    {
        Application.OpenURL(URL);
    }
}
