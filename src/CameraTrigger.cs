/*
 * Switches the scene's CameraController to a new framing when the player enters this trigger, and
 * can restore the earlier framing on a later entry or on exit. Start caches the controller, the
 * offset from Target to the disabled NewCamera, and a snapshot of NewCamera's transform and field
 * of view. On entry, OnTriggerEnter turns the enum presets into a transition speed and screen
 * limits. It then takes one of three routes: it forwards NewCamera's own offset, forward vector
 * and field of view; it asks the controller for its default camera; or, with UseManualCamera, it
 * builds a pose from presets by moving NewCamera temporarily and putting it back. Before applying
 * anything it saves the controller's current values through storePrevValues, and the restore paths
 * replay those values.
 */
using System;
using UnityEngine;



public class CameraTrigger : MonoBehaviour
{
    /// <summary>
    /// Yaw for AngleX.Normal in the manual path; CONST_ANGLE_Y_NORMAL below is the matching pitch.
    /// </summary>
    private float CONST_ANGLE_X_NORMAL = 0f;

    private float CONST_ANGLE_Y_NORMAL = 0f;

    /// <summary>
    /// Its offset to NewCamera, taken in Start, is the offset sent to the controller; Start also
    /// deactivates this object, so it serves only as a reference position.
    /// </summary>
    public Transform Target;

    /// <summary>
    /// Never rendered, since Awake disables it; its transform and field of view describe the
    /// framing to pass on, and the manual path repositions it temporarily to compute one.
    /// </summary>
    public Camera NewCamera;

    public bool UseManualCamera = false;

    public bool SetAsDefaultCamera = false;

    /// <summary>
    /// With the automatic path, makes every second player entry replay the saved values instead of
    /// applying this trigger's framing.
    /// </summary>
    public bool Reversable = false;

    /// <summary>
    /// OnTriggerExit replays the values saved at the most recent storing entry only when this is
    /// set.
    /// </summary>
    public bool ReturnToPreviousOnExit = false;

    private float zoom_value;

    private float angle_value;

    private float position_value;

    /// <summary>
    /// Only read on the automatic path: when true the controller's own default camera is requested
    /// and none of this trigger's limits or offsets are sent.
    /// </summary>
    public bool UseDefaultCamera = true;

    /// <summary>
    /// Overwritten on every entry when option_speed is Slow, Normal or Fast, so an inspector value
    /// only holds until such an entry.
    /// </summary>
    public float TransitionSpeed = 1f;

    public float ReadjustmentVelocity = 1f;

    /// <summary>
    /// Screen position of the target in percent of the viewport used by the manual path, set from
    /// option_position_x and option_position_y on entry.
    /// </summary>
    public int perseus_position_x;

    public int perseus_position_y;

    public float camera_distance;

    public float angle_x;

    public float angle_y;

    public int fov;

    public int manual_perseus_position_x = 50;

    public int manual_perseus_position_y = 50;

    public float manual_camera_distance = 10f;

    public float manual_angle_x = 10f;

    public float manual_angle_y = 10f;

    public int manual_fov = 45;

    public float manual_next_Inferior_Screen_Limit_Percentatge = 5f;

    public float manual_next_Superior_Screen_Limit_Percentatge = 95f;

    public float manual_next_Left_Screen_Limit_Percentatge = 5f;

    public float manual_next_Right_Screen_Limit_Percentatge = 95f;

    /// <summary>
    /// Screen limits in percent sent to the controller; refreshed from option_limite and
    /// option_limite_x on each entry, and left as they were when the option matches none of the
    /// listed cases, such as Limite_horizontal.Manual.
    /// </summary>
    public float next_Inferior_Screen_Limit_Percentatge = 0f;

    public float next_Superior_Screen_Limit_Percentatge = 0f;

    public float next_Left_Screen_Limit_Percentatge = 0f;

    public float next_Right_Screen_Limit_Percentatge = 0f;

    public float manual_transitionSpeed = 1f;

    public Zoom option_zoom = Zoom.Normal;

    public AngleY option_angle_y = AngleY.Normal;

    public AngleX option_angle_x = AngleX.Normal;

    public Speed option_speed = Speed.Normal;

    public Limite_vertical option_limite;

    /// <summary>
    /// Switched to Manual by the manual path when automodify_horizontal_limits is set, so later
    /// entries keep the position-derived horizontal limits instead of a preset.
    /// </summary>
    public Limite_horizontal option_limite_x;

    public PositionY option_position_y = PositionY.Down;

    public PositionX option_position_x;

    public Fov option_fov = Fov.Normal;

    /// <summary>
    /// In the manual path, replaces the horizontal limits with a pair matched to option_position_x.
    /// </summary>
    public bool automodify_horizontal_limits = true;

    public bool update_on_air;

    /// <summary>
    /// Picks which NextCameraValues overload the automatic path calls.
    /// </summary>
    public bool make_this_camera_fixed = false;

    /// <summary>
    /// Each vertical preset is a pair symmetric around 50 percent, inferior then superior; the band
    /// between them narrows from 80 points wide for Default to 20 for Centrado.
    /// </summary>
    private int CONST_LIMITE_VERTICAL_DEFAULT_INFERIOR = 10;

    private int CONST_LIMITE_VERTICAL_DEFAULT_SUPERIOR = 90;

    private int CONST_LIMITE_VERTICAL_TERCIO_INFERIOR = 20;

    private int CONST_LIMITE_VERTICAL_TERCIO_SUPERIOR = 80;

    private int CONST_LIMITE_VERTICAL_CENTRADO_INFERIOR = 40;

    private int CONST_LIMITE_VERTICAL_CENTRADO_SUPERIOR = 60;

    private int CONST_LIMITE_HORIZONTAL_DEFAULT_LEFT = 12;

    private int CONST_LIMITE_HORIZONTAL_DEFAULT_RIGHT = 88;

    private int CONST_LIMITE_HORIZONTAL_TERCIO_LEFT = 20;

    private int CONST_LIMITE_HORIZONTAL_TERCIO_RIGHT = 80;

    /// <summary>
    /// Left and right are both 50 for Centrado, giving a zero-width horizontal band.
    /// </summary>
    private int CONST_LIMITE_HORIZONTAL_CENTRADO_LEFT = 50;

    private int CONST_LIMITE_HORIZONTAL_CENTRADO_RIGHT = 50;

    /// <summary>
    /// Speed constants are divisors: TransitionSpeed = 1 / constant, so Slow gives 1, Normal about
    /// 1.67 and Fast about 3.33.
    /// </summary>
    private float CONST_SPEED_SLOW = 1f;

    private float CONST_SPEED_NORMAL = 0.6f;

    private float CONST_SPEED_FAST = 0.3f;

    /// <summary>
    /// Target X position in percent for Left, Center and Right, 13 points either side of the
    /// middle.
    /// </summary>
    private int CONST_POSITION_X_LEFT = 37;

    private int CONST_POSITION_X_NORMAL = 50;

    private int CONST_POSITION_X_RIGHT = 63;

    /// <summary>
    /// Horizontal limit pairs for automodify_horizontal_limits: Left gives 15 to 50, Center 35 to
    /// 65 and Right 50 to 85; each band contains its preset X position, for example 37 lies within
    /// 15 to 50.
    /// </summary>
    private int CONST_LIMITE_HORIZONTAL_AUTOMODIFIED_POSITION_X_LEFT_LEFT = 15;

    private int CONST_LIMITE_HORIZONTAL_AUTOMODIFIED_POSITION_X_LEFT_RIGHT = 50;

    private int CONST_LIMITE_HORIZONTAL_AUTOMODIFIED_POSITION_X_NORMAL_LEFT = 35;

    private int CONST_LIMITE_HORIZONTAL_AUTOMODIFIED_POSITION_X_NORMAL_RIGHT = 65;

    private int CONST_LIMITE_HORIZONTAL_AUTOMODIFIED_POSITION_X_RIGHT_LEFT = 50;

    private int CONST_LIMITE_HORIZONTAL_AUTOMODIFIED_POSITION_X_RIGHT_RIGHT = 85;

    /// <summary>
    /// Target Y position in percent from the bottom of the viewport; PositionY.Center uses the
    /// NORMAL value.
    /// </summary>
    private int CONST_POSITION_Y_UP = 75;

    private int CONST_POSITION_Y_NORMAL = 40;

    private int CONST_POSITION_Y_DOWN = 25;

    /// <summary>
    /// Distance of the scratch camera from the z = 0 plane for each zoom preset.
    /// </summary>
    private float CONST_ZOOM_NEAR = 8f;

    private float CONST_ZOOM_NORMAL = 8.8f;

    private float CONST_ZOOM_FAR = 11f;

    /// <summary>
    /// Yaw in degrees for the AngleX presets; Right is negative.
    /// </summary>
    private float CONST_ANGLE_X_RIGHT = -7f;

    private float CONST_ANGLE_X_LEFT = 7f;

    /// <summary>
    /// Pitch in degrees for AngleY.Picado and AngleY.ContraPicado.
    /// </summary>
    private float CONST_ANGLE_Y_UP = 3.5f;

    private float CONST_ANGLE_Y_DOWN = -3.5f;

    /// <summary>
    /// Field of view in degrees for the Fov presets, assigned to Camera.fieldOfView, which Unity
    /// treats as vertical.
    /// </summary>
    private int CONST_FOV_SMALL = 30;

    private int CONST_FOV_NORMAL = 45;

    private int CONST_FOV_BIG = 60;

    /// <summary>
    /// Located once in Start with FindObjectOfType; every method after Start dereferences it
    /// without a check.
    /// </summary>
    private CameraController mainCamera;

    /// <summary>
    /// NewCamera's position minus Target's, as captured in Start.
    /// </summary>
    private Vector3 distanceToTarget;

    /// <summary>
    /// True between a Reversable entry that applied this framing and the next entry, which restores
    /// instead.
    /// </summary>
    private bool reversed = false;

    /// <summary>
    /// Pose, scale and field of view of NewCamera from Start, written back after the manual path
    /// moves it.
    /// </summary>
    private Vector3 stored_position;

    private Quaternion stored_rotation;

    private Vector3 stored_scale;

    private float stored_fov;

    /// <summary>
    /// Controller values captured by storePrevValues and replayed by a reversed entry or
    /// OnTriggerExit.
    /// </summary>
    private Vector3 prevDistanceToTarget;

    private float prevFOV;

    private Vector3 prevForward;

    private float prev_Inferior_Screen_Limit_Percentatge;

    private float prev_Superior_Screen_Limit_Percentatge;

    private float prev_Left_Screen_Limit_Percentatge;

    private float prev_Right_Screen_Limit_Percentatge;

    private bool prev_update_on_air;

    private float prevReadjustmentVelocity;

    private bool prevIsFixed;

    /// <summary>
    /// Keeps the scratch camera from rendering; only its transform and field of view are used.
    /// </summary>
    private void Awake()
    {
        NewCamera.enabled = false;
    }

    /// <summary>
    /// The offset and snapshot come from NewCamera's placement at this moment; Reset calls this
    /// again, which retakes both from the current transforms.
    /// </summary>
    private void Start()
    {
        mainCamera = (CameraController)UnityEngine.Object.FindObjectOfType(typeof(CameraController));
        distanceToTarget = NewCamera.transform.position - Target.transform.position;
        // Target only marks a point, so it is hidden once its position has been read.
        Target.gameObject.SetActive(false);
        stored_position = NewCamera.transform.position;
        stored_rotation = NewCamera.transform.rotation;
        stored_scale = NewCamera.transform.localScale;
        stored_fov = NewCamera.fieldOfView;
    }

    /// <summary>
    /// Only colliders tagged Player react. Speed and limits are derived before the branch, so a
    /// reversed restore also uses the current option_speed rather than the speed in effect when the
    /// values were saved.
    /// </summary>
    private void OnTriggerEnter(Collider target)
    {
        if (target != null && target.tag == "Player")
        {
            switch (option_speed)
            {
                case Speed.Slow:
                    TransitionSpeed = 1f / CONST_SPEED_SLOW;
                    break;
                case Speed.Normal:
                    TransitionSpeed = 1f / CONST_SPEED_NORMAL;
                    break;
                case Speed.Fast:
                    TransitionSpeed = 1f / CONST_SPEED_FAST;
                    break;
            }
            switch (option_limite)
            {
                case Limite_vertical.Default:
                    next_Inferior_Screen_Limit_Percentatge = CONST_LIMITE_VERTICAL_DEFAULT_INFERIOR;
                    next_Superior_Screen_Limit_Percentatge = CONST_LIMITE_VERTICAL_DEFAULT_SUPERIOR;
                    break;
                case Limite_vertical.Un_Tercio:
                    next_Inferior_Screen_Limit_Percentatge = CONST_LIMITE_VERTICAL_TERCIO_INFERIOR;
                    next_Superior_Screen_Limit_Percentatge = CONST_LIMITE_VERTICAL_TERCIO_SUPERIOR;
                    break;
                case Limite_vertical.Centrado:
                    next_Inferior_Screen_Limit_Percentatge = CONST_LIMITE_VERTICAL_CENTRADO_INFERIOR;
                    next_Superior_Screen_Limit_Percentatge = CONST_LIMITE_VERTICAL_CENTRADO_SUPERIOR;
                    break;
            }
            switch (option_limite_x)
            {
                case Limite_horizontal.Default:
                    next_Right_Screen_Limit_Percentatge = CONST_LIMITE_HORIZONTAL_DEFAULT_RIGHT;
                    next_Left_Screen_Limit_Percentatge = CONST_LIMITE_HORIZONTAL_DEFAULT_LEFT;
                    break;
                case Limite_horizontal.Un_Tercio:
                    next_Right_Screen_Limit_Percentatge = CONST_LIMITE_HORIZONTAL_TERCIO_RIGHT;
                    next_Left_Screen_Limit_Percentatge = CONST_LIMITE_HORIZONTAL_TERCIO_LEFT;
                    break;
                case Limite_horizontal.Centrado:
                    next_Right_Screen_Limit_Percentatge = CONST_LIMITE_HORIZONTAL_CENTRADO_RIGHT;
                    next_Left_Screen_Limit_Percentatge = CONST_LIMITE_HORIZONTAL_CENTRADO_LEFT;
                    break;
            }
            // Automatic path: alternates apply and restore when Reversable, otherwise applies on
            // every entry.
            if (!UseManualCamera)
            {
                if (reversed)
                {
                    // The restore puts back everything snapshotted before the first entry.
                    mainCamera.Inferior_Screen_Limit_Percentatge = prev_Inferior_Screen_Limit_Percentatge;
                    mainCamera.Superior_Screen_Limit_Percentatge = prev_Superior_Screen_Limit_Percentatge;
                    mainCamera.Left_Screen_Limit_Percentatge = prev_Left_Screen_Limit_Percentatge;
                    mainCamera.Right_Screen_Limit_Percentatge = prev_Right_Screen_Limit_Percentatge;
                    mainCamera.update_on_air = prev_update_on_air;
                    mainCamera.NextCameraValues(prevDistanceToTarget, prevForward, prevFOV, TransitionSpeed, prevReadjustmentVelocity, prevIsFixed);
                    reversed = false;
                }
                else
                {
                    // The snapshot is taken before any controller field changes, so a later
                    // restore returns to the framing in effect before this entry.
                    storePrevValues();
                    if (UseDefaultCamera)
                    {
                        // In this case the limits and update_on_air computed above are not sent.
                        mainCamera.UseDefaultCamera();
                    }
                    else
                    {
                        mainCamera.update_on_air = update_on_air;
                        mainCamera.Inferior_Screen_Limit_Percentatge = next_Inferior_Screen_Limit_Percentatge;
                        mainCamera.Superior_Screen_Limit_Percentatge = next_Superior_Screen_Limit_Percentatge;
                        mainCamera.Right_Screen_Limit_Percentatge = next_Right_Screen_Limit_Percentatge;
                        mainCamera.Left_Screen_Limit_Percentatge = next_Left_Screen_Limit_Percentatge;
                        // make_this_camera_fixed is false on the other branch, so the six-argument
                        // call always passes false there.
                        if (make_this_camera_fixed)
                        {
                            mainCamera.NextCameraValues(NewCamera.transform, distanceToTarget, NewCamera.transform.forward, NewCamera.fieldOfView, TransitionSpeed);
                        }
                        else
                        {
                            mainCamera.NextCameraValues(distanceToTarget, NewCamera.transform.forward, NewCamera.fieldOfView, TransitionSpeed, ReadjustmentVelocity, make_this_camera_fixed);
                        }
                        // Only reached when this trigger supplied its own framing.
                        if (SetAsDefaultCamera)
                        {
                            mainCamera.SetCurrentCameraAsDefault();
                        }
                    }
                    // Set even when UseDefaultCamera was used, so the next entry restores the
                    // saved values either way.
                    if (Reversable)
                    {
                        reversed = true;
                    }
                }
            }
            else
            {
                // Manual path: saves controller values on every entry and ignores Reversable, so
                // only OnTriggerExit can restore them.
                storePrevValues();
                // With automodify, the horizontal limits reach the controller here and again below
                // from next_, with the same values both times.
                switch (option_position_x)
                {
                    case PositionX.Right:
                        perseus_position_x = CONST_POSITION_X_RIGHT;
                        if (automodify_horizontal_limits)
                        {
                            mainCamera.Right_Screen_Limit_Percentatge = (next_Right_Screen_Limit_Percentatge = (manual_next_Right_Screen_Limit_Percentatge = CONST_LIMITE_HORIZONTAL_AUTOMODIFIED_POSITION_X_RIGHT_RIGHT));
                            mainCamera.Left_Screen_Limit_Percentatge = (next_Left_Screen_Limit_Percentatge = (manual_next_Left_Screen_Limit_Percentatge = CONST_LIMITE_HORIZONTAL_AUTOMODIFIED_POSITION_X_RIGHT_LEFT));
                            option_limite_x = Limite_horizontal.Manual;
                        }
                        break;
                    case PositionX.Center:
                        perseus_position_x = CONST_POSITION_X_NORMAL;
                        if (automodify_horizontal_limits)
                        {
                            mainCamera.Right_Screen_Limit_Percentatge = (next_Right_Screen_Limit_Percentatge = (manual_next_Right_Screen_Limit_Percentatge = CONST_LIMITE_HORIZONTAL_AUTOMODIFIED_POSITION_X_NORMAL_RIGHT));
                            mainCamera.Left_Screen_Limit_Percentatge = (next_Left_Screen_Limit_Percentatge = (manual_next_Left_Screen_Limit_Percentatge = CONST_LIMITE_HORIZONTAL_AUTOMODIFIED_POSITION_X_NORMAL_LEFT));
                            option_limite_x = Limite_horizontal.Manual;
                        }
                        break;
                    case PositionX.Left:
                        perseus_position_x = CONST_POSITION_X_LEFT;
                        if (automodify_horizontal_limits)
                        {
                            mainCamera.Right_Screen_Limit_Percentatge = (next_Right_Screen_Limit_Percentatge = (manual_next_Right_Screen_Limit_Percentatge = CONST_LIMITE_HORIZONTAL_AUTOMODIFIED_POSITION_X_LEFT_RIGHT));
                            mainCamera.Left_Screen_Limit_Percentatge = (next_Left_Screen_Limit_Percentatge = (manual_next_Left_Screen_Limit_Percentatge = CONST_LIMITE_HORIZONTAL_AUTOMODIFIED_POSITION_X_LEFT_LEFT));
                            option_limite_x = Limite_horizontal.Manual;
                        }
                        break;
                }
                switch (option_position_y)
                {
                    case PositionY.Up:
                        perseus_position_y = CONST_POSITION_Y_UP;
                        break;
                    case PositionY.Center:
                        perseus_position_y = CONST_POSITION_Y_NORMAL;
                        break;
                    case PositionY.Down:
                        perseus_position_y = CONST_POSITION_Y_DOWN;
                        break;
                }
                switch (option_zoom)
                {
                    case Zoom.Near:
                        camera_distance = CONST_ZOOM_NEAR;
                        break;
                    case Zoom.Normal:
                        camera_distance = CONST_ZOOM_NORMAL;
                        break;
                    case Zoom.Far:
                        camera_distance = CONST_ZOOM_FAR;
                        break;
                }
                switch (option_angle_x)
                {
                    case AngleX.Right:
                        angle_x = CONST_ANGLE_X_RIGHT;
                        break;
                    case AngleX.Normal:
                        angle_x = CONST_ANGLE_X_NORMAL;
                        break;
                    case AngleX.Left:
                        angle_x = CONST_ANGLE_X_LEFT;
                        break;
                }
                switch (option_angle_y)
                {
                    case AngleY.Picado:
                        angle_y = CONST_ANGLE_Y_UP;
                        break;
                    case AngleY.Normal:
                        angle_y = CONST_ANGLE_Y_NORMAL;
                        break;
                    case AngleY.ContraPicado:
                        angle_y = CONST_ANGLE_Y_DOWN;
                        break;
                }
                switch (option_fov)
                {
                    case Fov.Small:
                        fov = CONST_FOV_SMALL;
                        break;
                    case Fov.Normal:
                        fov = CONST_FOV_NORMAL;
                        break;
                    case Fov.Big:
                        fov = CONST_FOV_BIG;
                        break;
                }
                // Sends the next_ limits, which by now hold either the preset from above or the
                // position-matched horizontal pair.
                mainCamera.update_on_air = update_on_air;
                mainCamera.Inferior_Screen_Limit_Percentatge = next_Inferior_Screen_Limit_Percentatge;
                mainCamera.Superior_Screen_Limit_Percentatge = next_Superior_Screen_Limit_Percentatge;
                mainCamera.Right_Screen_Limit_Percentatge = next_Right_Screen_Limit_Percentatge;
                mainCamera.Left_Screen_Limit_Percentatge = next_Left_Screen_Limit_Percentatge;
                // Place the scratch camera, unrotated, on the -Z axis so that its viewport maps onto
                // a plane through the origin at camera_distance.
                NewCamera.transform.position = Vector3.back * camera_distance;
                NewCamera.transform.rotation = Quaternion.identity;
                NewCamera.fieldOfView = fov;
                // ViewportToWorldPoint at depth camera_distance lands on the z = 0 plane. Example
                // with zoom 8.8, fov 45 and Down 25: the half-height there is 8.8 × tan 22.5° ≈
                // 3.65, so viewport y 0.25 gives y ≈ (0.25 − 0.5) × 2 × 3.65 ≈ −1.82; X also
                // depends on the camera's aspect ratio.
                Vector3 viewportPoint = NewCamera.ViewportToWorldPoint(new Vector3(perseus_position_x / 100f, perseus_position_y / 100f, camera_distance));
                // Moving the camera by the negative of that point puts the origin where that point
                // was, so a target at the origin appears at the chosen percentages; in the example
                // the camera rises to y ≈ 1.82 and the origin shows 25 percent up from the bottom.
                NewCamera.transform.position = new Vector3(-viewportPoint.x, -viewportPoint.y, -camera_distance);
                // Z roll is kept from the placed camera, while pitch comes from the vertical preset
                // and yaw from the horizontal one, in degrees.
                Quaternion rotation = Quaternion.Euler(angle_y, angle_x, stored_rotation.eulerAngles.z);
                NewCamera.transform.rotation = rotation;
                // The camera position is sent where the automatic path sends distanceToTarget, so
                // it acts as an offset from a target at the origin; it is computed before the
                // rotation, so the angle presets turn the view about that point.
                mainCamera.NextCameraValues(NewCamera.transform.position, NewCamera.transform.forward, NewCamera.fieldOfView, TransitionSpeed, ReadjustmentVelocity, make_this_camera_fixed);
                // Restores the Start snapshot so the next manual computation, and any automatic
                // use of NewCamera, starts from the placed pose.
                NewCamera.transform.position = stored_position;
                NewCamera.transform.rotation = stored_rotation;
                NewCamera.transform.localScale = stored_scale;
                NewCamera.fieldOfView = stored_fov;
            }
        }
    }

    /// <summary>
    /// Replays the values from the latest storePrevValues call with the TransitionSpeed derived at
    /// the latest entry; after a reversed entry, which stores nothing, this replays the same values
    /// that entry restored.
    /// </summary>
    private void OnTriggerExit(Collider target)
    {
        if (ReturnToPreviousOnExit && target != null && target.tag == "Player")
        {
            mainCamera.Inferior_Screen_Limit_Percentatge = prev_Inferior_Screen_Limit_Percentatge;
            mainCamera.Superior_Screen_Limit_Percentatge = prev_Superior_Screen_Limit_Percentatge;
            mainCamera.Left_Screen_Limit_Percentatge = prev_Left_Screen_Limit_Percentatge;
            mainCamera.Right_Screen_Limit_Percentatge = prev_Right_Screen_Limit_Percentatge;
            mainCamera.update_on_air = prev_update_on_air;
            mainCamera.NextCameraValues(prevDistanceToTarget, prevForward, prevFOV, TransitionSpeed, prevReadjustmentVelocity, prevIsFixed);
        }
    }

    /// <summary>
    /// Captures each value that the reversed branch and OnTriggerExit write back, so the two stay
    /// in step; a field added to the restore needs a matching capture here.
    /// </summary>
    private void storePrevValues()
    {
        prevDistanceToTarget = mainCamera.GetDistanceToTarget();
        prevFOV = mainCamera.GetFOV();
        prevForward = mainCamera.GetForward();
        prev_Inferior_Screen_Limit_Percentatge = mainCamera.Inferior_Screen_Limit_Percentatge;
        prev_Superior_Screen_Limit_Percentatge = mainCamera.Superior_Screen_Limit_Percentatge;
        prev_Left_Screen_Limit_Percentatge = mainCamera.Left_Screen_Limit_Percentatge;
        prev_Right_Screen_Limit_Percentatge = mainCamera.Right_Screen_Limit_Percentatge;
        prev_update_on_air = mainCamera.update_on_air;
        prevReadjustmentVelocity = mainCamera.readjustment_velocity;
        prevIsFixed = mainCamera.isFixed;
    }

    /// <summary>
    /// Clears reversed first so the next entry applies rather than restores, then reruns Start to
    /// refresh the controller, offset and snapshot.
    /// </summary>
    public void Reset()
    {
        reversed = false;
        Start();
    }
}
