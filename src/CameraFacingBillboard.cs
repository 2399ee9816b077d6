/*
 * Turns this object each frame to share the camera's orientation rather than aim at its position,
 * so it stays parallel to the view plane. With autoInit it takes the main camera and activates
 * itself in Awake.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class CameraFacingBillboard : MonoBehaviour
{
    public Camera myCamera;
    public Boolean amActive = false;
    public Boolean autoInit = true;

    private GameObject myContainer;

    void Awake()
    {
        if (autoInit == true)
        {
            myCamera = Camera.main;
            amActive = true;
        }

        myContainer = transform.gameObject;
        myContainer.transform.position = transform.position;
        transform.parent = myContainer.transform;
    }

    void Update()
    {
        if (amActive == true)
        {
            // It looks along the camera's forward axis with the camera's up axis, so it keeps the
            // camera's roll too.
            myContainer.transform.LookAt(myContainer.transform.position + myCamera.transform.rotation * Vector3.forward,
                                         myCamera.transform.rotation * Vector3.up);
        }
    }
}
