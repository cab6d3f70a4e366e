/*
 * Scrolls a start piece and four reusable road platforms toward a finish marker after a three
 * second countdown, and moves each platform next to its predecessor once it has got far enough
 * from the track start. Each such recycle rerolls the platform's contents, one active child in
 * each of nine slots, and in the endurance scene places one health pickup while the player is
 * below full health. Speed rises every 15 seconds of movement, together with the player's score
 * multiplier, and all of this halts while the Player component reports gameOver. Player reads
 * startTriggered and moveSpeed from here, so the countdown and speed also drive scoring.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrackController : MonoBehaviour
{
    public GameObject platform1, platform2, platform3, platform4;
    private GameObject startPlatform, trackEnd, trackStart;
    /// <summary>
    /// For each of the nine slots, the child index switched on by the platform's last roll; the
    /// next roll switches off exactly that child. They start at zero, so the first roll switches
    /// off child 0 of every slot.
    /// </summary>
    public int[] p1Active = new int[9], p2Active = new int[9], p3Active = new int[9], p4Active = new int[9];
    public TrackGenerator TrackGen;
    public GameObject TrackGenObj;
    /// <summary>
    /// moveSpeed is speed × speedMultiplier, the distance each platform moves per frame rather than
    /// per second.
    /// </summary>
    private float speed, speedMultiplier;
    /// <summary>
    /// targetDistance is how far a platform may get from the track start before it is recycled.
    /// </summary>
    public float targetDistance, moveSpeed;
    /// <summary>
    /// Seconds left before the track starts moving.
    /// </summary>
    private float startDelay;
    public bool startTriggered;
    /// <summary>
    /// gameDuration sums seconds of movement and goes back to zero at each speed step.
    /// </summary>
    private float currentScore, gameDuration;
    public int playerObject;
    /// <summary>
    /// Index of the health pickup last shown under child 12 of each platform.
    /// </summary>
    public int p1Health, p2Health, p3Health, p4Health;

    /// <summary>
    /// Caches scene objects by tag; each tag must be present, since a missing one leaves its field
    /// null for the later uses.
    /// </summary>
    private void Awake()
    {
        this.platform1 = GameObject.FindGameObjectWithTag("Platform1");
        this.platform2 = GameObject.FindGameObjectWithTag("Platform2");
        this.platform3 = GameObject.FindGameObjectWithTag("Platform3");
        this.platform4 = GameObject.FindGameObjectWithTag("Platform4");
        this.startPlatform = GameObject.FindGameObjectWithTag("Start");
        this.trackEnd = GameObject.FindGameObjectWithTag("Finish");
        this.trackStart = GameObject.FindGameObjectWithTag("TrackStart");
        this.TrackGenObj = GameObject.FindGameObjectWithTag("TrackGenerator");
    }

    void Start()
    {
        // Forces normal time flow for this scene, whatever value it held before.
        Time.timeScale = 1.0f;
        this.startDelay = 3.0f;
        this.startTriggered = false;
        this.speed = 0.3f;
        this.speedMultiplier = 0.5f;
        // 0.3 × 0.5 gives a starting step of 0.15 units per frame.
        this.moveSpeed = this.speed * this.speedMultiplier;
        // Starts at 59.5 and shrinks by 0.3 at every speed step.
        this.targetDistance = 59.5f;
        // Rolls a layout on all four platforms before the countdown begins.
        ProcessPlatform1();
        ProcessPlatform2();
        ProcessPlatform3();
        ProcessPlatform4();
    }

    void Update()
    {
        // Nothing counts down, moves or recycles while the player reports gameOver.
        if (GameObject.FindGameObjectWithTag("Player").gameObject.GetComponent<Player>().gameOver == false)
        {
            // Recomputed every frame so a speed step takes effect at once.
            this.moveSpeed = this.speed * this.speedMultiplier;
      
            if(this.startTriggered == false)
            {
                // Counts real frame time, so three seconds pass whatever the frame rate, about 180
                // frames at 60 per second.
                this.startDelay -= Time.deltaTime;
                if(this.startDelay <= 0)
                {
                    this.startTriggered = true;
                }
            }
      
            if (this.startTriggered == true)
            {
                // MoveTowards advances each piece by at most moveSpeed toward the finish marker
                // and stops on it rather than overshooting.
                this.startPlatform.transform.position = Vector3.MoveTowards(this.startPlatform.transform.localPosition, this.trackEnd.gameObject.transform.position, this.moveSpeed);
                this.platform1.transform.position = Vector3.MoveTowards(this.platform1.transform.localPosition, this.trackEnd.gameObject.transform.position, this.moveSpeed);
                this.platform2.transform.position = Vector3.MoveTowards(this.platform2.transform.localPosition, this.trackEnd.gameObject.transform.position, this.moveSpeed);
                this.platform3.transform.position = Vector3.MoveTowards(this.platform3.transform.localPosition, this.trackEnd.gameObject.transform.position, this.moveSpeed);
                this.platform4.transform.position = Vector3.MoveTowards(this.platform4.transform.localPosition, this.trackEnd.gameObject.transform.position, this.moveSpeed);

                if (GameObject.FindGameObjectWithTag("Player").gameObject.GetComponent<Player>().gameOver == false)
                {
                    this.gameDuration += Time.deltaTime;
                    // Every 15 seconds of movement, speedMultiplier rises by 0.1, the recycle
                    // threshold shrinks by 0.3 and the player's score multiplier rises by 50.
                    // After two steps: multiplier 0.7, moveSpeed 0.21, threshold 58.9, score
                    // multiplier 300.
                    if (this.gameDuration > 15f)
                    {
                        this.speedMultiplier += 0.1f;
                        this.gameDuration = 0;
                        this.targetDistance -= 0.3f;
                        GameObject.FindGameObjectWithTag("Player").gameObject.GetComponent<Player>().scoreMultiplier += 50f;
                    }
                }
            }

            // A recycled platform is placed 15 units along this object's forward axis from its
            // predecessor in the cycle 4, 1, 2, 3, 4, keeping the four evenly spaced. The checks
            // run in order, so platform2 can be placed against a platform1 moved earlier in the
            // same frame.
            if (Vector3.Distance(this.platform1.transform.localPosition, this.trackStart.transform.localPosition) >= this.targetDistance)
            {
                this.platform1.transform.position = this.platform4.transform.position + transform.forward * 15;
                // Rerolled after moving, so hazards tipped on the previous pass are stood up and
                // reshuffled.
                ProcessPlatform1();
            }

            if (Vector3.Distance(this.platform2.transform.localPosition, this.trackStart.transform.localPosition) >= this.targetDistance)
            {
                this.platform2.transform.position = this.platform1.transform.position + transform.forward * 15;
                ProcessPlatform2();
            }

            if (Vector3.Distance(this.platform3.transform.localPosition, this.trackStart.transform.localPosition) >= this.targetDistance)
            {
                this.platform3.transform.position = this.platform2.transform.position + transform.forward * 15;
                ProcessPlatform3();
            }

            if (Vector3.Distance(this.platform4.transform.localPosition, this.trackStart.transform.localPosition) >= this.targetDistance)
            {
                this.platform4.transform.position = this.platform3.transform.position + transform.forward * 15;
                ProcessPlatform4();
            }
        }
    }

    //METHOD PURPOSE: For processing platform1 and setting road pieces and Hazards. 
    //PARAMETERS: NULL
    //RETURNS: NULL
    public void ProcessPlatform1()
    {
        // Slots are children 1 to 9 of the platform, so count runs from 1 while p1Active is
        // indexed from 0; slots 1 to 8 need at least three children, indices 0 to 2.
        int count = 1;

        // Writing p1Active[count - 1] inside this foreach is allowed for arrays and happens after
        // that element is read, so each pass still sees the previous roll.
        foreach (int p1Ac in p1Active)
        {
            // The integer overload of Random.Range excludes its upper bound, giving 0, 1 or 2.
            int spawnValue = UnityEngine.Random.Range(0, 3);

            //Deactivate all hazards
            this.platform1.transform.GetChild(count).transform.GetChild(p1Ac).gameObject.SetActive(false);

            //Reset rotation
            this.platform1.transform.GetChild(count).transform.GetChild(p1Ac).gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

            //If last position
            if (count == 9)
            {
                // Gives 0 to 4: results 0, 2 and 4 switch on child 0 of the ninth slot and 1 or 3
                // leave it off, so about three rolls in five fill it. Either way 0 is recorded,
                // which is also the child switched off next time.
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
                // Switches on one of the slot's first three children, chosen above.
                this.platform1.transform.GetChild(count).transform.GetChild(spawnValue).gameObject.SetActive(true);
            }

            p1Active[count - 1] = spawnValue;
            count++;
        }

        //If scene is endurance, deal with health
        if (SceneManager.GetActiveScene().name == "EndlessRoadEndurance")
        {
            // Child 12 holds the health pickups; the previous one is hidden first, child 0 on the
            // first call since p1Health starts at 0. The Player is looked up by tag, so it must
            // already exist.
            this.platform1.transform.GetChild(12).transform.GetChild(this.p1Health).gameObject.SetActive(false);

            if (GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().enduranceHealth < 4)
            {
                // Picks one of 21 pickup children, indices 0 to 20; at health 4 none is placed, so
                // a platform shows at most one pickup.
                this.p1Health = UnityEngine.Random.Range(0, 21);
                this.platform1.transform.GetChild(12).transform.GetChild(this.p1Health).gameObject.SetActive(true);
            }
        }
    }

    //METHOD PURPOSE: For processing platform2 and setting road pieces and Hazards. 
    //PARAMETERS: NULL
    //RETURNS: NULL
    public void ProcessPlatform2()
    {
        // Same procedure as ProcessPlatform1, differing only in platform2, p2Active and p2Health.
        int count = 1;

        foreach (int p2Ac in p2Active)
        {
            int spawnValue = UnityEngine.Random.Range(0, 3);

            //Deactivate all hazards
            this.platform2.transform.GetChild(count).transform.GetChild(p2Ac).gameObject.SetActive(false);

            //Reset rotation
            this.platform2.transform.GetChild(count).transform.GetChild(p2Ac).gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

            //If last position
            if (count == 9)
            {
                // Same odds as platform1: three results of five light the ninth slot.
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

            // The record that the next recycle of platform2 uses to undo this choice, including
            // any tip Player applied.
            p2Active[count - 1] = spawnValue;
            count++;
        }

        //If scene is endurance, deal with health
        if (SceneManager.GetActiveScene().name == "EndlessRoadEndurance")
        {
            // Hides the pickup placed on platform2 last time before possibly choosing a new one.
            this.platform2.transform.GetChild(12).transform.GetChild(this.p2Health).gameObject.SetActive(false);

            if (GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().enduranceHealth < 4)
            {
                this.p2Health = UnityEngine.Random.Range(0, 21);
                this.platform2.transform.GetChild(12).transform.GetChild(this.p2Health).gameObject.SetActive(true);
            }
        }
    }

    //METHOD PURPOSE: For processing platform3 and setting road pieces and Hazards. 
    //PARAMETERS: NULL
    //RETURNS: NULL
    public void ProcessPlatform3()
    {
        // Same procedure as ProcessPlatform1, differing only in platform3, p3Active and p3Health.
        int count = 1;

        foreach (int p3Ac in p3Active)
        {
            int spawnValue = UnityEngine.Random.Range(0, 3);

            //Deactivate all hazards
            this.platform3.transform.GetChild(count).transform.GetChild(p3Ac).gameObject.SetActive(false);

            //Reset rotation
            this.platform3.transform.GetChild(count).transform.GetChild(p3Ac).gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

            //If last position
            if (count == 9)
            {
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

            // The record that the next recycle of platform3 uses to undo this choice.
            p3Active[count - 1] = spawnValue;
            count++;
        }

        //If scene is endurance, deal with health
        if (SceneManager.GetActiveScene().name == "EndlessRoadEndurance")
        {
            // Hides the pickup placed on platform3 last time; at full health none replaces it.
            this.platform3.transform.GetChild(12).transform.GetChild(this.p3Health).gameObject.SetActive(false);

            if (GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().enduranceHealth < 4)
            {
                this.p3Health = UnityEngine.Random.Range(0, 21);
                this.platform3.transform.GetChild(12).transform.GetChild(this.p3Health).gameObject.SetActive(true);
            }
        }
    }

    //METHOD PURPOSE: For processing platform4 and setting road pieces and Hazards. 
    //PARAMETERS: NULL
    //RETURNS: NULL
    public void ProcessPlatform4()
    {
        // Same procedure as ProcessPlatform1, differing only in platform4, p4Active and p4Health.
        int count = 1;

        foreach (int p4Ac in p4Active)
        {
            int spawnValue = UnityEngine.Random.Range(0, 3);

            //Deactivate all hazards
            this.platform4.transform.GetChild(count).transform.GetChild(p4Ac).gameObject.SetActive(false);

            //Reset rotation
            this.platform4.transform.GetChild(count).transform.GetChild(p4Ac).gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

            //If last position
            if (count == 9)
            {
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

            // The record that the next recycle of platform4 uses to undo this choice.
            p4Active[count - 1] = spawnValue;
            count++;
        }

        //If scene is endurance, deal with health
        if (SceneManager.GetActiveScene().name == "EndlessRoadEndurance")
        {
            // Hides the pickup placed on platform4 last time; at full health none replaces it.
            this.platform4.transform.GetChild(12).transform.GetChild(this.p4Health).gameObject.SetActive(false);

            if (GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().enduranceHealth < 4)
            {
                this.p4Health = UnityEngine.Random.Range(0, 21);
                this.platform4.transform.GetChild(12).transform.GetChild(this.p4Health).gameObject.SetActive(true);
            }
        }
    }
}
