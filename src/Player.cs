/*
 * Keeps the player on one of five fixed lane points, snapping to a new one each frame when left or
 * right input is pressed, and builds a score from elapsed time, the track's current speed and a
 * multiplier that the track controller raises over time. The score label is refreshed about once a
 * second by counting frames against a target of 30 on mobile or 60 elsewhere. Trigger contacts
 * with hazards cost health, all four points at once in the classic scene and one in the endurance
 * scene. Health pickups restore one point, up to four, and update the damage label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Lane positions read once in Awake from tagged scene objects; MoveLeft steps toward pointA
    /// and MoveRight toward pointE, in the order A, B, C, D, E.
    /// </summary>
    private Vector3 pointA, pointB, pointC, pointD, pointE;
    /// <summary>
    /// Position held at the end of the previous frame; the Move methods compare it with == to the
    /// lane points, which matches because Update snaps the transform onto a lane point every frame.
    /// </summary>
    private Vector3 currentLocation;
    public int hazardsHit;
    private Vector3 target;
    public float score;
    private bool started;
    public float scoreMultiplier;
    private TextMeshProUGUI scoreText;
    /// <summary>
    /// Frames counted since the score label was last refreshed, and the count at which it
    /// refreshes.
    /// </summary>
    private int FPSCounter, FPSTarget;
    /// <summary>
    /// Health out of 4; the damage label shows the missing part in quarters, so 3 shows 25%.
    /// </summary>
    public int enduranceHealth;
    public bool gameOver;

    private void Awake()
    {
        pointA = GameObject.FindGameObjectWithTag("PointA").transform.position;
        pointB = GameObject.FindGameObjectWithTag("PointB").transform.position;
        pointC = GameObject.FindGameObjectWithTag("PointC").transform.position;
        pointD = GameObject.FindGameObjectWithTag("PointD").transform.position;
        pointE = GameObject.FindGameObjectWithTag("PointE").transform.position;
        this.currentLocation = this.transform.position;
        target = pointC;
        this.scoreMultiplier = 200.0f;
        // The GameManager's vehicle value is used as a child index, so the player child at that
        // index is the one switched on; the scene needs an object tagged GMInstance carrying a
        // GameManager.
        this.gameObject.transform.GetChild(GameObject.FindGameObjectWithTag("GMInstance").gameObject.GetComponent<GameManager>().vehicle).gameObject.SetActive(true);
        this.enduranceHealth = 4;
    }

    void Start()
    {
        if (GameObject.FindGameObjectWithTag("GMInstance").gameObject.GetComponent<GameManager>().sounds)
        {
            this.GetComponent<AudioSource>().Play();
        }

        if (GameObject.FindGameObjectWithTag("GMInstance").gameObject.GetComponent<GameManager>().music)
        {
            this.gameObject.transform.GetChild(GameObject.FindGameObjectWithTag("GMInstance").gameObject.GetComponent<GameManager>().vehicle).GetComponent<AudioSource>().Play();
        }

        this.scoreMultiplier = 200.0f;
        this.scoreText = GameObject.FindGameObjectWithTag("Score").gameObject.GetComponent<TextMeshProUGUI>();
        this.scoreText.text = "0";
        this.FPSCounter = 0;
  
        if (Application.isMobilePlatform)
        {
            this.FPSTarget = 30;
        }
        else
        {
            this.FPSTarget = 60;
        }
    }

    void Update()
    {
        // Scoring waits for the track controller's countdown to end; once set, started is never
        // cleared here.
        if (started == false && GameObject.FindGameObjectWithTag("TrackController").gameObject.GetComponent<TrackController>().startTriggered == true)
        {
            started = true;
        }

        if (started == true)
        {
            // moveSpeed is the track's step per frame, so score grows with both time and speed: at
            // 60 frames per second, 0.0167 × 0.15 × 200 adds about 0.5 per frame, roughly 30 per
            // second.
            this.score += Time.deltaTime * GameObject.FindGameObjectWithTag("TrackController").gameObject.GetComponent<TrackController>().moveSpeed * this.scoreMultiplier;
            this.FPSCounter++;
        }

        if (this.gameOver == false)
        {
            // Refreshes once every FPSTarget scoring frames; the score is truncated to an int and
            // grouped by thousands, so 12345.7 shows as 12,345 with the culture's separator.
            if (this.FPSCounter == this.FPSTarget)
            {
                this.scoreText.text = ((int)this.score).ToString("#,#");
                this.FPSCounter = 0;
            }
        }

        // Input is handled before currentLocation is refreshed below, so the Move methods see
        // where the player stood last frame.
        if (Input.GetButtonDown("A"))
        {
            MoveLeft();
        }

        if (Input.GetButtonDown("D"))
        {
            MoveRight();
        }

        this.currentLocation = this.transform.position;
        // The player jumps straight to the target with no interpolation, which keeps its position
        // on a lane point.
        this.transform.position = target;
    }

    /// <summary>
    /// Steps target one lane toward pointA and holds at pointA; if currentLocation matches no lane
    /// point, target stays unchanged.
    /// </summary>
    public void MoveLeft()
    {
        if (this.currentLocation == pointA)
        {
            target = pointA;
        }
        if (this.currentLocation == pointB)
        {
            target = pointA;
        }
        if (this.currentLocation == pointC)
        {
            target = pointB;
        }
        if (this.currentLocation == pointD)
        {
            target = pointC;
        }
        if (this.currentLocation == pointE)
        {
            target = pointD;
        }
    }

    /// <summary>
    /// Mirror of MoveLeft, stepping toward pointE and holding there.
    /// </summary>
    public void MoveRight()
    {
        if (this.currentLocation == pointA)
        {
            target = pointB;
        }
        if (this.currentLocation == pointB)
        {
            target = pointC;
        }
        if (this.currentLocation == pointC)
        {
            target = pointD;
        }
        if (this.currentLocation == pointD)
        {
            target = pointE;
        }
        if (this.currentLocation == pointE)
        {
            target = pointE;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Hazard"))
        {
            // In the classic scene one hit takes the full 4 health, and the damage label is not
            // touched.
            if (SceneManager.GetActiveScene().name == "EndlessRoadClassic")
            {
                this.hazardsHit += 1;
                this.enduranceHealth -= 4;
                // Tipping the hazard over shows it was hit; TrackController resets its rotation
                // when that platform is rerolled.
                other.transform.rotation = Quaternion.Euler(90, 0, 0);
            }

            if (SceneManager.GetActiveScene().name == "EndlessRoadEndurance")
            {
                this.hazardsHit += 1;
                this.enduranceHealth -= 1;
                other.transform.rotation = Quaternion.Euler(90, 0, 0);
                // Maps remaining health to damage shown: 4 gives 0%, 3 gives 25%, 0 gives 100%;
                // values outside 0 to 4 leave the label as it was.
                switch (this.enduranceHealth)
                {
                    case 0:
                        GameObject.FindGameObjectWithTag("Damage").GetComponent<TextMeshProUGUI>().text = "100%";
                        break;
                    case 1:
                        GameObject.FindGameObjectWithTag("Damage").GetComponent<TextMeshProUGUI>().text = "75%";
                        break;
                    case 2:
                        GameObject.FindGameObjectWithTag("Damage").GetComponent<TextMeshProUGUI>().text = "50%";
                        break;
                    case 3:
                        GameObject.FindGameObjectWithTag("Damage").GetComponent<TextMeshProUGUI>().text = "25%";
                        break;
                    case 4:
                        GameObject.FindGameObjectWithTag("Damage").GetComponent<TextMeshProUGUI>().text = "0%";
                        break;
                }
            }
        }

        if (other.CompareTag("Health"))
        {
            // Health is capped at 4, so at full health a pickup heals nothing and plays no sound,
            // but it is still hidden below.
            if (this.enduranceHealth < 4)
            {
                this.enduranceHealth += 1;

                if (GameObject.FindGameObjectWithTag("GMInstance").GetComponent<GameManager>().sounds == true)
                {
                    // Plays the AudioSource on the player's fifth child.
                    this.gameObject.transform.GetChild(4).GetComponent<AudioSource>().Play();
                }

                switch (this.enduranceHealth)
                {
                    case 0:
                        GameObject.FindGameObjectWithTag("Damage").GetComponent<TextMeshProUGUI>().text = "100%";
                        break;
                    case 1:
                        GameObject.FindGameObjectWithTag("Damage").GetComponent<TextMeshProUGUI>().text = "75%";
                        break;
                    case 2:
                        GameObject.FindGameObjectWithTag("Damage").GetComponent<TextMeshProUGUI>().text = "50%";
                        break;
                    case 3:
                        GameObject.FindGameObjectWithTag("Damage").GetComponent<TextMeshProUGUI>().text = "25%";
                        break;
                    case 4:
                        GameObject.FindGameObjectWithTag("Damage").GetComponent<TextMeshProUGUI>().text = "0%";
                        break;
                }
            }
            // Hidden whether or not it healed, so one pickup cannot be collected twice.
            other.gameObject.SetActive(false);
        }
    }
}
