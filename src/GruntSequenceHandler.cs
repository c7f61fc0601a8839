/*
 * Gives the grunt model public hooks: it scales global time, picks the cutscene camera, spawns
 * particle prefabs at the axe or at one of five points, and toggles five preset effect objects. It
 * also plays sounds by name. In Start it takes GruntEnemy from the direct parent transform and
 * that object's FxEmitter, and GruntEnemy's finish calls DisableAll.
 */
using System;
using UnityEngine;

public class GruntSequenceHandler : MonoBehaviour
{
    public Transform Axe;
    public Transform[] GenericPoints;
    public GameObject[] ObjectsToEnable;
    private GruntEnemy gruntEnemy;
    private FxEmitter emitter;

    public GruntSequenceHandler()
    {
    }

    private void Start()
    {
        gruntEnemy = transform.parent.GetComponent(typeof(GruntEnemy)) as GruntEnemy;
        emitter = gruntEnemy.GetComponent(typeof(FxEmitter)) as FxEmitter;
    }

    public void SlowMotion(float motionSpeed)
    {
        // Time.timeScale is global and stays changed until another call, for example
        // SlowMotion(1).
        Time.timeScale = motionSpeed;
    }

    public void CameraIndex(int i)
    {
        gruntEnemy.SetCamera(i);
    }

    public void SpawnAxeParticles(GameObject parts)
    {
        // The spawned particles keep the axe's pose at spawn time but are not parented, so they do
        // not follow it.
        UnityEngine.Object.Instantiate(parts, Axe.position, Axe.rotation);
    }

    public void ParticlesP1(GameObject parts)
    {
        // P1 to P5 spawn at GenericPoints[0] to GenericPoints[4] and parent the instance there, so
        // it moves with that point.
        GameObject instance = UnityEngine.Object.Instantiate(parts, GenericPoints[0].position, GenericPoints[0].rotation) as GameObject;
        instance.transform.parent = GenericPoints[0];
    }

    public void ParticlesP2(GameObject parts)
    {
        GameObject instance = UnityEngine.Object.Instantiate(parts, GenericPoints[1].position, GenericPoints[1].rotation) as GameObject;
        instance.transform.parent = GenericPoints[1];
    }

    public void ParticlesP3(GameObject parts)
    {
        GameObject instance = UnityEngine.Object.Instantiate(parts, GenericPoints[2].position, GenericPoints[2].rotation) as GameObject;
        instance.transform.parent = GenericPoints[2];
    }

    public void ParticlesP4(GameObject parts)
    {
        GameObject instance = UnityEngine.Object.Instantiate(parts, GenericPoints[3].position, GenericPoints[3].rotation) as GameObject;
        instance.transform.parent = GenericPoints[3];
    }

    public void ParticlesP5(GameObject parts)
    {
        GameObject instance = UnityEngine.Object.Instantiate(parts, GenericPoints[4].position, GenericPoints[4].rotation) as GameObject;
        instance.transform.parent = GenericPoints[4];
    }

    public void EnableP1()
    {
        // EnableP1 to EnableP5 activate ObjectsToEnable[0] to ObjectsToEnable[4] and restart the
        // ParticleSystem each one is expected to carry.
        ObjectsToEnable[0].gameObject.SetActive(true);
        ObjectsToEnable[0].gameObject.GetComponent<ParticleSystem>().Play();
    }

    public void EnableP2()
    {
        ObjectsToEnable[1].gameObject.SetActive(true);
        ObjectsToEnable[1].gameObject.GetComponent<ParticleSystem>().Play();
    }

    public void EnableP3()
    {
        ObjectsToEnable[2].gameObject.SetActive(true);
        ObjectsToEnable[2].gameObject.GetComponent<ParticleSystem>().Play();
    }

    public void EnableP4()
    {
        ObjectsToEnable[3].gameObject.SetActive(true);
        ObjectsToEnable[3].gameObject.GetComponent<ParticleSystem>().Play();
    }

    public void EnableP5()
    {
        ObjectsToEnable[4].gameObject.SetActive(true);
        ObjectsToEnable[4].gameObject.GetComponent<ParticleSystem>().Play();
    }

    public void DisableP1()
    {
        ObjectsToEnable[0].gameObject.SetActive(false);
    }

    public void DisableP2()
    {
        ObjectsToEnable[1].gameObject.SetActive(false);
    }

    public void DisableP3()
    {
        ObjectsToEnable[2].gameObject.SetActive(false);
    }

    public void DisableP4()
    {
        ObjectsToEnable[3].gameObject.SetActive(false);
    }

    public void DisableP5()
    {
        ObjectsToEnable[4].gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides every listed effect object at once.
    /// </summary>
    public void DisableAll()
    {
        int i = 0;
        while ((i < ObjectsToEnable.Length))
        {
            ObjectsToEnable[i].SetActive(false);
            i++;
        }
    }

    public void PlayFx(string fxName)
    {
        // Plays by name through the AudioManager, using the FxEmitter found on GruntEnemy in
        // Start.
        GameManager.Instance.AudioManager.PlayFX(emitter, fxName);
    }
}
