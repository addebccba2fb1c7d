/*
 * Moves and turns a Rigidbody player from an input vector rotated for an isometric view, sets the
 * walking animation and shows the scan charges. Move runs before Look in each physics step, so
 * turning follows the same input. OnScan spends a charge to show ghostCam for 2 seconds, and
 * OnTuto toggles the tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class PlayerControls : MonoBehaviour
{
    [SerializeField] float speed = 1f;
    float turnSpeed = 720f;
    Vector3 moveInput = Vector3.zero;
    private PlayerInputActions playerInputActions;
    Rigidbody playerRigidbody;
    public GameObject ghostCam;
    public Animator an; 
    public GameObject tuto;
    public int scanCharges;
    public Text scanCount;

    private void Awake()
    {
        playerInputActions = new PlayerInputActions();
        playerRigidbody = GetComponent<Rigidbody>();       
    }

    private void Start()
    {
        ghostCam.SetActive(false);
    }

    private void OnEnable()
    {
        // The input actions are live only while this component is enabled.
        playerInputActions.Player.Enable();
    }

    private void OnDisable()
    {
        playerInputActions.Player.Disable();
    }

    private void FixedUpdate()
    {
        Move();
        Look();

        if (moveInput != Vector3.zero)
        {
            an.SetBool("IsWalking", true);
        }
        else
        {
            an.SetBool("IsWalking", false);
        }

        scanCount.text = "Scans charges : " + scanCharges.ToString();
    }

    private void Look()
    {
        if (moveInput != Vector3.zero)
        {
            // LookRotation needs moveInput non-zero, which the guard above ensures.
            var rot = Quaternion.LookRotation(moveInput, Vector3.up);
            // Turning is capped at turnSpeed degrees per second, which is 14.4 degrees in a 0.02 s
            // step.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, turnSpeed * Time.deltaTime);
        }
    }

    private void Move()
    {
        moveInput = playerInputActions.Player.Move.ReadValue<Vector3>();
        moveInput.y = 0;
        moveInput = moveInput.ToIso();
        // Inside FixedUpdate, Time.deltaTime is the fixed step. With a 0.02 s step and speed 1, a
        // unit input gives a velocity of 2.
        playerRigidbody.velocity = moveInput * 100 * speed * Time.deltaTime;
    }

    public void OnScan(InputAction.CallbackContext context)
    {
        // The active check stops a second scan from spending a charge while one is still showing.
        if (ghostCam.activeSelf == false && scanCharges > 0)
        {
            scanCharges--;
            ghostCam.SetActive(true);
            StartCoroutine(Deactivate());
        }
    }

    public void OnTuto(InputAction.CallbackContext context)
    {
        if (tuto.activeSelf)
            tuto.SetActive(false);
        else
            tuto.SetActive(true);
    }

    public IEnumerator Deactivate()
    {
        yield return new WaitForSeconds(2);
        ghostCam.SetActive(false);
    }
}
