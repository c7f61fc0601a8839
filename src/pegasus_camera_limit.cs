/*
 * Drives the camera during the Pegasus flight through the states intro, zoom_out, playing_zoom and
 * playing_no_zoom. The camera stays close until PegasusController raises startZoomOut, pulls back
 * over time_to_zoom_out, then widens its distance, lead and vertical range as the Pegasus's
 * time_moving grows. Each frame it follows the Pegasus on x and, within a clamped band, on y. It
 * also drags the projectile emitters along x so they keep their starting distance from the camera.
 */
using UnityEngine;

public class pegasus_camera_limit : MonoBehaviour
{
    private Vector3 initial_position;
    private float initial_pegasus_offset_x;
    private float initial_pegasus_offset_y;
    private Vector3 initial_emiters_offset;

    private PegasusController pegasus;
    public Transform pegasus_transform;
    public Transform proyectiles_emiters;
    private bool post_intro;

    public float start_distance = 3.5f;
    public float time_to_zoom_out = 1.0f;
    public float min_distance_z = 9.0f;
    public float max_distance_z = 19.0f;
    public float time_to_full_distance = 40.0f;
    public float min_offset_x = 3.0f;
    public float max_offset_x = 8.0f;
    public float distance_y_top_min = 0.5f;
    public float distance_y_top_max = 2.46f;
    public enum CamState { 
                            intro,
                            zoom_out,
                            playing_zoom,
                            playing_no_zoom
                         }
    private CamState cam_state;
    private float actual_time_to_zoom_out = 0.0f;
    private Vector3 playerScreenPos;

    // Use this for initialization
            
	void Start () 
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -start_distance);
        initial_position = transform.localPosition;
        // These offsets are taken after z is set. They keep the Pegasus at its starting place in
        // view, and offset_x adds lead on top.
        initial_pegasus_offset_x = transform.localPosition.x - pegasus_transform.localPosition.x;
        initial_pegasus_offset_y = transform.localPosition.y - pegasus_transform.localPosition.y;
        initial_emiters_offset = transform.localPosition - proyectiles_emiters.localPosition;

        pegasus = FindObjectOfType(typeof(PegasusController)) as PegasusController;
        cam_state = CamState.intro;
        actual_time_to_zoom_out = 0.0f;
	}

    public Vector3 GetPlayerScreenPos()
    {
        Vector3 pos = pegasus.transform.position;
        // Aims at a point near the top of the collider: a quarter of its width ahead, its full
        // height above the pivot and half its depth toward −z. The result is in pixels with z as
        // the distance from the camera, and it is also kept in playerScreenPos.
        pos.x += pegasus.collider.bounds.size.x * 0.25f;
        pos.y += pegasus.collider.bounds.size.y;
        pos.z -= pegasus.collider.bounds.size.z / 2.0f;
        playerScreenPos = camera.WorldToScreenPoint(pos);
        return playerScreenPos;
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Nothing moves while the Pegasus is dead, so the camera stays where it was.
        if (!pegasus.IsDead())
        {
            float distance_z = 0.0f;
            float offset_x = 0.0f;
            // Only playing_zoom narrows the vertical band; every other state uses the maximum.
            float distance_y_top = distance_y_top_max;
            float percentage = 0.0f;

            switch (cam_state)
            { 
                case(CamState.intro):
                    distance_z = start_distance;

                    //Show intro cinematic before start zooming out and following the pegasus with the camera
                    if (pegasus.startZoomOut)
                    {
                        cam_state = CamState.zoom_out;
                        // Clearing the flag consumes it, so the zoom out starts once.
                        pegasus.startZoomOut = false;
                    }
                break;
                case(CamState.zoom_out):
                    actual_time_to_zoom_out += Time.deltaTime;

                    if (actual_time_to_zoom_out >= time_to_zoom_out)
                    {
                        cam_state = CamState.playing_zoom;
                        // time_moving restarts at zero so the playing_zoom widening starts from
                        // its minimum.
                        pegasus.time_moving = 0.0f;
                    }

                    // With the default values, half a second in gives percentage 0.5, distance_z =
                    // 3.5 + 5.5 * 0.5 = 6.25 and offset_x = 1.5.
                    percentage = (actual_time_to_zoom_out / time_to_zoom_out);
                    distance_z = start_distance + ((min_distance_z - start_distance) * percentage);
                    offset_x = min_offset_x * percentage;
                break;
                case(CamState.playing_zoom):
                    // With the default values, time_moving 20 gives percentage 0.5, distance_z 14,
                    // offset_x 5.5 and distance_y_top 1.48. From 40 on the clamp gives exactly 1
                    // and the state changes.
                    percentage = givePercentage(0, time_to_full_distance, pegasus.time_moving);
                    distance_z = min_distance_z + ((max_distance_z - min_distance_z) * percentage);
                    offset_x = min_offset_x + ((max_offset_x - min_offset_x) * percentage);
                    distance_y_top = distance_y_top_min + ((distance_y_top_max - distance_y_top_min) * percentage);

                    if (percentage == 1.0f)
                    {
                        cam_state = CamState.playing_no_zoom;
                    }
                break;
                case(CamState.playing_no_zoom):
                    distance_z = max_distance_z;
                    offset_x = max_offset_x;
                break;
            }

            // x follows the Pegasus plus the recorded offset and the lead. y follows it but stays
            // within distance_y_top of the camera's starting height. z is set outright to
            // −distance_z.
            transform.localPosition = (Vector3.right * (pegasus_transform.localPosition.x + initial_pegasus_offset_x + offset_x)) +
                                      (Vector3.up * Mathf.Clamp(pegasus_transform.position.y + initial_pegasus_offset_y, -distance_y_top + initial_position.y, distance_y_top + initial_position.y)) +
                                      (Vector3.forward * -distance_z);

            // The emitters take the camera's x minus their starting offset and keep their own y
            // and z.
            proyectiles_emiters.localPosition = (Vector3.right * (transform.localPosition - initial_emiters_offset).x)
                                                + (Vector3.up * proyectiles_emiters.localPosition.y)
                                                + (Vector3.forward * proyectiles_emiters.localPosition.z);

        }
	}

    float givePercentage(float min, float max, float value)
    {
        // Gives value's linear position between min and max, clamped to 0..1; for example, value
        // 50 with min 0 and max 40 gives 1.
        return Mathf.Clamp((value - min) / (max - min), 0, 1);
    }
}
