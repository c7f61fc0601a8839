/*
 * Makes a breakable object that reacts to the player or an attack only after it has been on screen
 * and only while the player's AnimationController reports hurting. A hit hides its meshes, shows
 * HitMesh, stops its animation, spawns DestroyFx, plays a sound and flings the body with random
 * force and spin, then destroys the object three seconds later.
 */
using System;
using UnityEngine;

using System.Collections;

using System.Collections.Generic;

public class Chiken : MonoBehaviour
{
    public GameObject HitMesh;

    public GameObject DestroyFx;

    public MeshRenderer[] meshRenderers;

    private FxEmitter emitter;

    /// <summary>
    /// Shared by all instances and looked up once by the first Awake.
    /// </summary>
    private static AnimationController pAnimController;

    private bool killeable = false;

    private void Awake()
    {
        if (!pAnimController)
        {
            pAnimController = (AnimationController)UnityEngine.Object.FindObjectOfType(typeof(AnimationController));
        }
        emitter = (FxEmitter)GetComponent("FxEmitter");
        // Kinematic until first visible, so physics does not move it before then.
        rigidbody.isKinematic = true;
    }

    private void OnBecameVisible()
    {
        killeable = true;
        rigidbody.isKinematic = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!killeable)
        {
            return;
        }
        // Both a matching tag and IsHurting are required.
        if ((other.tag != "Player" && other.tag != "Attack") || !pAnimController.IsHurting())
        {
            return;
        }
        // Becomes a solid body under gravity so the launched object collides and falls.
        collider.isTrigger = false;
        rigidbody.useGravity = true;
        HitMesh.SetActive(true);
        int i = 0;
        while (i < meshRenderers.Length)
        {
            meshRenderers[i].enabled = false;
            i++;
        }
        animation.Stop();
        UnityEngine.Object.Instantiate(DestroyFx, base.transform.position, base.transform.rotation);
        GameManager.Instance.AudioManager.PlayFX(emitter, "Hit");
        // Integer Random.Range excludes the maximum: side force is 30 to 69 and depth −40 to 39;
        // the X sign follows the depth sign, so depth 0 or more pushes toward positive X.
        float sideForce = UnityEngine.Random.Range(30, 70);
        float depthForce = UnityEngine.Random.Range(-40, 40);
        if (depthForce >= 0f)
        {
            rigidbody.AddForce(new Vector3(sideForce, UnityEngine.Random.Range(20, 40), depthForce));
        }
        else
        {
            rigidbody.AddForce(new Vector3(-sideForce, UnityEngine.Random.Range(20, 40), depthForce));
        }
        // Torque grows with side force, for example 30 gives 2400 on each axis.
        rigidbody.AddTorque(Vector3.one * sideForce * 80f);
        StartCoroutine(DestoryMesh());
    }

    private IEnumerator DestoryMesh()
    {
        yield return new WaitForSeconds(3f);
        UnityEngine.Object.Destroy(base.gameObject);
    }
}
