/*
 * Runs timed cycles that flash the lights and reveal the ghost, and ends in a loss after cycleMax
 * cycles. Each time cycleTime passes, a cycle is counted and both light coroutines start. lightOn
 * stays true from the flash until the lights go out about 5 seconds later, and GhostIA reads it to
 * allow a win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class gameCycle : MonoBehaviour
{
    public float time;
    public float cycleTime;
    public int cycleCount;
    public int cycleMax;
    public GameObject[] allLights;
    private Light selectedLight;
    public GameObject ghost;
    public GameObject looseText;
    public GameObject indicator;
    public GameObject credits;
    public GameObject player;
    public Vector3 endPos;
    public bool ended;
    public bool lightOn;
    public Text fusesNumber;

    private void Start()
    {
        time = 0;
        cycleCount = 0;
        allLights = GameObject.FindGameObjectsWithTag("Lights");
        LightsSwitch(0);
        looseText.SetActive(false);
        indicator.SetActive(false);
        credits.SetActive(false);
    }

    private void FixedUpdate()
    {
        time += Time.deltaTime;

        if(time > cycleTime)
        {
            cycleCount += 1;
            // With cycleMax 3, cycles 1 to 3 flash the lights and the fourth triggers the loss.
            if(cycleCount <= cycleMax)
            {
                StartCoroutine(LightsActivate());
                StartCoroutine(LightDeactivate());
                time = 0;
            }
            else
            {
                // ended makes the loss setup run only once. time is not reset in this branch, so
                // the branch repeats every step and keeps the player pinned at endPos.
                if (ended == false)
                {
                    ended = true;
                    StartCoroutine(LightsActivate());
                    looseText.SetActive(true);
                    credits.SetActive(true);
                    endPos = player.transform.position;
                }
                player.transform.position = endPos;
                
            }
            
        }
        // Shows the warning during the last fifth of a cycle, for example after 8 s of a 10 s
        // cycle.
        if (time > cycleTime * 0.8)
        {
            indicator.SetActive(true);
        }
        else
        {
            indicator.SetActive(false);
        }
        // After the loss cycleCount passes cycleMax, and the text stays empty.
        if (cycleMax - cycleCount <= 0)
            fusesNumber.text = "";
        else if (cycleMax - cycleCount == 1)
            fusesNumber.text = "Last fuse !";
        else
            fusesNumber.text = "Fuses left : " + (cycleMax - cycleCount).ToString();
    }

    /// <summary>
    /// Runs alongside LightsActivate, whose flicker ends at 0.3 s on intensity 3. This coroutine
    /// dims the lights to 2 at 2 s and turns them off at 5 s.
    /// </summary>
    public IEnumerator LightDeactivate()
    {
        yield return new WaitForSeconds(2);
        LightsSwitch(2);
        yield return new WaitForSeconds(3);
        LightsSwitch(0);
        ghost.SetActive(false);
        lightOn = false;
    }

    public IEnumerator LightsActivate()
    {
        lightOn = true;
        LightsSwitch(3);
        ghost.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        LightsSwitch(1);
        ghost.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        LightsSwitch(3);
        ghost.SetActive(true);
    }

    public void LightsSwitch(float intensity)
    {
        foreach (GameObject lightObject in allLights)
        {
            selectedLight = lightObject.GetComponent<Light>();
            selectedLight.intensity = intensity;
        }
    }
}
