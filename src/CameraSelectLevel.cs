/*
 * Drives the level-select camera in one of two modes. In auto mode it eases toward a target
 * transform. In manual mode, horizontal mouse drags move a path animator along a Bezier path, and
 * the camera follows the object that the animator moves. SetCameraTarget picks the target and
 * seeks the path to the control point nearest it, so a drag starts from there. Update switches to
 * manual mode on a drag and back to auto mode after a few idle seconds. Auto mode reads
 * currentTarget, so SetCameraTarget must be called before Update runs while the panel is open.
 */
using UnityEngine;

public class CameraSelectLevel : MonoBehaviour {

	public Transform DefaultCamera;
	private Transform currentTarget;
	public float CameraSmooth = 0.8f;

	bool autoMove = true;
	/// <summary>
	/// Seconds with no mouse button held before manual mode returns to auto mode.
	/// </summary>
	float autoMoveStartTime =  5f;

	Vector3 preMousePos;
	Vector3 mouseDelta;
	float currentIdleTime;

	/// <summary>
	/// A press must last longer than this many seconds before it pans, so a short click does not
	/// move the camera.
	/// </summary>
	float dragTime = 0.2f;

	Vector3 newCamPos;
	/// <summary>
	/// Turns mouse pixel distance into path fraction: a 20 px move gives 0.0005 / (1/20) = 0.01 per
	/// frame.
	/// </summary>
	float cameraSpeed = 0.0005f;

	float panSpeed;

	float currentDragTime;

	Vector3 currentVel = Vector3.zero;
	Vector3 currentVelAuto = Vector3.zero;

	/// <summary>
	/// Fraction along the path passed to Seek. The bounds checks stop further steps past 0 or 1,
	/// but a single step can overshoot slightly.
	/// </summary>
	float percentatge;
	CameraPathBezier cameraPathBezier;
	CameraPathBezierAnimator cameraPath;
	GameObject PathObject;
	CameraPathBezierControlPoint[] cameraPoints;

	void Start () 
	{
		newCamPos = transform.position;
		cameraPath = GameObject.Find ("Camera Path").GetComponent<CameraPathBezierAnimator> ();
		cameraPoints = cameraPath.GetComponentsInChildren<CameraPathBezierControlPoint> ();
		cameraPathBezier = cameraPath.gameObject.GetComponent<CameraPathBezier> ();
		PathObject = GameObject.Find("PathObject");
		cameraPath.Seek (0);

	}

	void RecalculatePercentage()
	{
		// Linear scan for the control point nearest the target; on a tie the strict less-than
		// keeps the earlier point. This needs at least one control point.
		var clossestNode = cameraPoints[0];
		for (int i =  0; i < cameraPoints.Length; i++)
		{
			if (Vector3.Distance(currentTarget.position, cameraPoints[i].transform.position)  < Vector3.Distance(currentTarget.position, clossestNode.transform.position))
			{
				clossestNode = cameraPoints[i];
			}
		}
		percentatge = cameraPathBezier.GetPathPercentageAtPoint (clossestNode);
		cameraPath.Seek (percentatge);
	}

	public void SetCameraTarget(Camera newTarget)
	{
		currentTarget = newTarget.transform;
		newCamPos = newTarget.transform.position;
		autoMove = true;

		// Restarts the drag timer, so a press already under way must exceed dragTime again before
		// it pans.
		currentDragTime = 0;

		RecalculatePercentage ();
	}

	public void ForceCameraTarget()
	{
		transform.position = currentTarget.position;
		transform.forward = currentTarget.forward;
	}




	void Update () 
	{
		if (!GameManager.Instance.MenuManager.SelectLevelPanel.IsActive || GameManager.Instance.MenuManager.SelectLevelPanel.FirstMissionBackground.activeSelf)
			return;

		if (Input.GetMouseButtonDown (0)) 
		{
			preMousePos = Input.mousePosition;
			currentDragTime = 0;
		}
		else if (Input.GetMouseButton (0))
		{
			currentDragTime += Time.deltaTime;

			if (currentDragTime > dragTime)
			{
				// Only horizontal movement of more than 10 px counts; inside that band, panSpeed
				// decays instead.
				if (preMousePos.x > Input.mousePosition.x + 10f || preMousePos.x < Input.mousePosition.x - 10f)
				{
					currentIdleTime = 0;
					autoMove = false;

					// The smoothing time is 1 over the pixel distance, so a faster drag smooths
					// more quickly: 20 px gives 0.05 s. The distance is over 10 here, so it is
					// never zero.
					newCamPos = Vector3.SmoothDamp (newCamPos, PathObject.transform.position, ref currentVel, 1/Vector3.Distance(Input.mousePosition, preMousePos));

					transform.forward = Vector3.Lerp(transform.forward,PathObject.transform.forward,Time.deltaTime * 0.2f);

					// Dragging left moves forward along the path, and dragging right moves back.
					if (Input.mousePosition.x < preMousePos.x && percentatge <= 1) {
						percentatge = percentatge + (1f * (cameraSpeed / (1 / Vector3.Distance (Input.mousePosition, preMousePos))));
						cameraPath.Seek (percentatge);
					} else if (Input.mousePosition.x > preMousePos.x && percentatge >= 0) {
						percentatge = percentatge - (1f * (cameraSpeed / (1 / Vector3.Distance (Input.mousePosition, preMousePos))));
						cameraPath.Seek (percentatge);
					} 
				
					panSpeed = Mathf.Lerp(panSpeed, 1, Time.deltaTime);
					// The anchor moves only after a counted step, so small movements add up until
					// they pass 10 px.
					preMousePos = Input.mousePosition;

				}	
				else
				{
					panSpeed = Mathf.Lerp(panSpeed, 0, Time.deltaTime);
				}
			}
			else
			{
				panSpeed = Mathf.Lerp(panSpeed, 0, Time.deltaTime);
			}
		}
		else
		{
			currentIdleTime += Time.deltaTime;
			panSpeed = Mathf.Lerp(panSpeed, 0, Time.deltaTime);

			if (currentIdleTime >= autoMoveStartTime && !autoMove)
			{
				autoMove = true;
				currentIdleTime = 0;
			}
		}



		if (autoMove)
		{
			// Re-seeking every frame keeps the path at the target, so a new drag starts from the
			// nearest point. At 60 fps, 0.8/60 ≈ 0.013 of the remaining gap is closed per frame.
			RecalculatePercentage();
			transform.position = Vector3.Lerp(transform.position, currentTarget.position, Time.deltaTime * CameraSmooth);
			transform.forward = Vector3.Lerp(transform.forward, currentTarget.forward, Time.deltaTime * CameraSmooth);
		}
		else
		{
			// Uses its own velocity, currentVelAuto, so this smoothing does not disturb the one
			// for newCamPos.
			transform.position = Vector3.SmoothDamp (transform.position, PathObject.transform.position, ref currentVelAuto, 1f);
			transform.forward = Vector3.Lerp(transform.forward,PathObject.transform.forward,Time.deltaTime * CameraSmooth);
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawSphere(newCamPos, 0.5f);
		
		Gizmos.color = Color.red;
		if (PathObject != null)
			Gizmos.DrawSphere(PathObject.transform.position, 0.5f);
	}	

}
