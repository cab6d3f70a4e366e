//Required Libraries
using UnityEngine;

/// <summary>
/// Both callbacks are empty, so attaching this component changes no runtime behaviour.
/// </summary>
public class GameSplash : MonoBehaviour //Placeholder script for the splash screen.
{
    //Unecessary, this is just here for the script in the main canvas
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }//End of unecessary scripts.
}
