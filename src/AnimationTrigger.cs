/*
 * Shows an assigned object and replays its legacy animation from the beginning each time a
 * collider tagged "Player" enters this trigger.
 */
using UnityEngine;

public class AnimationTrigger : MonoBehaviour
{
    public float time = 1f;
    public GameObject AnimationObject;
    public string Texto1 = "";

    public AnimationTrigger()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnTriggerEnter(Collider col)
    {
        if ((col.tag == "Player"))
        {
            AnimationObject.SetActive(true);
            // Rewinding before Play makes each later entry restart the clip.
            AnimationObject.animation.Rewind();
            AnimationObject.animation.Play();
        }
    }
}
