/*
 * Rolls one random layout across the four tagged road platforms when the scene starts, with the
 * same slot procedure as the track controller but without health pickups or a scene check.
 * Children 1 to 9 of each platform are slots: slots 1 to 8 get one of their first three children
 * switched on at random, and slot 9 gets child 0 or nothing. The chosen indices are kept in this
 * component's own p1Active to p4Active arrays, so a later call switches off and un-rotates only
 * what this component turned on. Once Start has run, the public methods can be called again to
 * reroll a platform.
 */
using UnityEngine;

public class TrackGenerator : MonoBehaviour
{
    public GameObject platform1;
    public GameObject platform2;
    public GameObject platform3;
    public GameObject platform4;
    /// <summary>
    /// Nine entries per platform, one per slot, holding the child index last switched on;
    /// zero-filled at creation.
    /// </summary>
    public int[] p1Active = new int[9], p2Active = new int[9], p3Active = new int[9], p4Active = new int[9];

    /// <summary>
    /// Platforms are found by tag in Awake so that Start, which runs after every Awake of objects
    /// loaded with the scene, can use them.
    /// </summary>
    private void Awake()
    {
        this.platform1 = GameObject.FindGameObjectWithTag("Platform1");
        this.platform2 = GameObject.FindGameObjectWithTag("Platform2");
        this.platform3 = GameObject.FindGameObjectWithTag("Platform3");
        this.platform4 = GameObject.FindGameObjectWithTag("Platform4");
    }

    /// <summary>
    /// Lays out all four platforms once; each call touches only its own platform and array, so the
    /// order does not change the result.
    /// </summary>
    void Start()
    {
        ProcessPlatform1();
        ProcessPlatform2();
        ProcessPlatform3();
        ProcessPlatform4();
    }

    void Update()
    {

    }

    //METHOD PURPOSE: For processing platform1 and setting road pieces and Hazards. 
    //PARAMETERS: NULL
    //RETURNS: NULL
    public void ProcessPlatform1()
    {
        // count is the slot's child index, 1 to 9, while p1Active[count - 1] is its record.
        int count = 1;

        // The record for a slot is read here before it is overwritten at the end of the same pass.
        foreach (int p1Ac in p1Active)
        {
            // 0, 1 or 2, since the integer overload of Random.Range never returns its upper bound.
            int spawnValue = UnityEngine.Random.Range(0, 3);

            //Deactivate all hazards
            this.platform1.transform.GetChild(count).transform.GetChild(p1Ac).gameObject.SetActive(false);

            //Reset rotation
            this.platform1.transform.GetChild(count).transform.GetChild(p1Ac).gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

            //If last position
            if (count == 9)
            {
                // Overrides the roll for slot 9: results 0, 2 and 4 show child 0, while 1 and 3
                // leave the slot empty. spawnValue becomes 0 in both cases, so child 0 is what the
                // next call clears.
                int switchValue = UnityEngine.Random.Range(0, 5);
                switch (switchValue)
                {
                    case 0:
                        this.platform1.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 2:
                        this.platform1.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 4:
                        this.platform1.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 6:
                        this.platform1.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 8:
                        this.platform1.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 10:
                        this.platform1.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    default:
                        this.platform1.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(false);
                        spawnValue = 0;
                        break;
                }
            }
            //If not last position
            else
            {
                // Slots 1 to 8 each get one of children 0 to 2 switched on.
                this.platform1.transform.GetChild(count).transform.GetChild(spawnValue).gameObject.SetActive(true);
            }

            // Recording the choice is what lets the next call undo just this child, including the
            // rotation Player applies on a hit.
            p1Active[count - 1] = spawnValue;
            count++;
        }
    }

    //METHOD PURPOSE: For processing platform2 and setting road pieces and Hazards. 
    //PARAMETERS: NULL
    //RETURNS: NULL
    public void ProcessPlatform2()
    {
        // Same as ProcessPlatform1 but for platform2 and p2Active.
        int count = 1;

        foreach (int p2Ac in p2Active)
        {
            // 0, 1 or 2, picking which of the slot's first three children is shown.
            int spawnValue = UnityEngine.Random.Range(0, 3);

            //Deactivate all hazards
            this.platform2.transform.GetChild(count).transform.GetChild(p2Ac).gameObject.SetActive(false);

            //Reset rotation
            this.platform2.transform.GetChild(count).transform.GetChild(p2Ac).gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

            //If last position
            if (count == 9)
            {
                // Three results of five light the ninth slot of platform2; the other two leave it
                // empty.
                int switchValue = UnityEngine.Random.Range(0, 5);
                switch (switchValue)
                {
                    case 0:
                        this.platform2.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 2:
                        this.platform2.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 4:
                        this.platform2.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 6:
                        this.platform2.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 8:
                        this.platform2.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 10:
                        this.platform2.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    default:
                        this.platform2.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(false);
                        spawnValue = 0;
                        break;
                }
            }
            //If not last position
            else
            {
                this.platform2.transform.GetChild(count).transform.GetChild(spawnValue).gameObject.SetActive(true);
            }

            // Kept so the next call on platform2 switches off and un-rotates this child.
            p2Active[count - 1] = spawnValue;
            count++;
        }
    }

    //METHOD PURPOSE: For processing platform3 and setting road pieces and Hazards. 
    //PARAMETERS: NULL
    //RETURNS: NULL
    public void ProcessPlatform3()
    {
        // Same as ProcessPlatform1 but for platform3 and p3Active.
        int count = 1;

        foreach (int p3Ac in p3Active)
        {
            // 0, 1 or 2, picking which of the slot's first three children is shown.
            int spawnValue = UnityEngine.Random.Range(0, 3);

            //Deactivate all hazards
            this.platform3.transform.GetChild(count).transform.GetChild(p3Ac).gameObject.SetActive(false);

            //Reset rotation
            this.platform3.transform.GetChild(count).transform.GetChild(p3Ac).gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

            //If last position
            if (count == 9)
            {
                // Three results of five light the ninth slot of platform3; the other two leave it
                // empty.
                int switchValue = UnityEngine.Random.Range(0, 5);
                switch (switchValue)
                {
                    case 0:
                        this.platform3.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 2:
                        this.platform3.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 4:
                        this.platform3.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 6:
                        this.platform3.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 8:
                        this.platform3.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 10:
                        this.platform3.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    default:
                        this.platform3.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(false);
                        spawnValue = 0;
                        break;
                }
            }
            //If not last position
            else
            {
                this.platform3.transform.GetChild(count).transform.GetChild(spawnValue).gameObject.SetActive(true);
            }

            // Kept so the next call on platform3 switches off and un-rotates this child.
            p3Active[count - 1] = spawnValue;
            count++;
        }
    }

    //METHOD PURPOSE: For processing platform4 and setting road pieces and Hazards. 
    //PARAMETERS: NULL
    //RETURNS: NULL
    public void ProcessPlatform4()
    {
        // Same as ProcessPlatform1 but for platform4 and p4Active.
        int count = 1;

        foreach (int p4Ac in p4Active)
        {
            // 0, 1 or 2, picking which of the slot's first three children is shown.
            int spawnValue = UnityEngine.Random.Range(0, 3);

            //Deactivate all hazards
            this.platform4.transform.GetChild(count).transform.GetChild(p4Ac).gameObject.SetActive(false);

            //Reset rotation
            this.platform4.transform.GetChild(count).transform.GetChild(p4Ac).gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

            //If last position
            if (count == 9)
            {
                // Three results of five light the ninth slot of platform4; the other two leave it
                // empty.
                int switchValue = UnityEngine.Random.Range(0, 5);
                switch (switchValue)
                {
                    case 0:
                        this.platform4.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 2:
                        this.platform4.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 4:
                        this.platform4.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 6:
                        this.platform4.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 8:
                        this.platform4.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    case 10:
                        this.platform4.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(true);
                        spawnValue = 0;
                        break;
                    default:
                        this.platform4.transform.GetChild(count).transform.GetChild(0).gameObject.SetActive(false);
                        spawnValue = 0;
                        break;
                }
            }
            //If not last position
            else
            {
                this.platform4.transform.GetChild(count).transform.GetChild(spawnValue).gameObject.SetActive(true);
            }

            // Kept so the next call on platform4 switches off and un-rotates this child.
            p4Active[count - 1] = spawnValue;
            count++;
        }
    }
}
