/*
 * Makes the camera follow Target at the offset distanceToTarget. Each FixedUpdate eases that
 * offset, the forward vector and the FOV toward the next values that NextCameraValues sets. It
 * then pushes the camera so the player stays inside the screen-percentage limits. In fixed mode
 * the camera eases toward newCamTransform instead. Awake saves the starting setup as defaults;
 * UseDefaultCamera makes the defaults the new targets and SetCameraDefaultValues jumps to them.
 * While perseus_is_dead is set the camera does not move.
 */
using UnityEngine;

using ThinksquirrelSoftware.Utilities;

public class CameraController : MonoBehaviour {
	
	public Transform Target;
	/// <summary>
	/// When false, the vertical follow runs only while the player is on ground, on a wall or wall
	/// sliding, so jumps don't move the camera's Y.
	/// </summary>
	public bool update_on_air=false;
	private PlatformerPhysics player_physics;
	
	private bool perseus_is_up;
	private bool perseus_is_down;
	private bool perseus_is_left;
	private bool perseus_is_right;
	private bool perseus_is_dead;
	
	/// <summary>
	/// Targets that the current offset, forward and FOV are eased toward in FixedUpdate.
	/// </summary>
	private Vector3 nextDistanceToTarget;
	private Vector3 nextForward;
	private float nextFOV;
	
	/// <summary>
	/// Scales the easing rate of offset, FOV and forward, but not of position.
	/// </summary>
	private float nextTransitionSpeed;
	
	/// <summary>
	/// When true the camera eases toward newCamTransform's X and Z, ignores Target's position and
	/// skips the screen limits.
	/// </summary>
	public bool isFixed;
	
	private Transform newCamTransform;
	
	/// <summary>
	/// Snapshot taken by SetCurrentCameraAsDefault and restored by UseDefaultCamera or
	/// SetCameraDefaultValues.
	/// </summary>
	private Vector3 defaultDistanceToTarget;
	private Vector3 defaultForward;
	private float defaultFOV;
	
	private bool defaultUpdate_on_air;
	
	private float defaultInferior_Screen_Limit_Percentatge;
	private float defaultSuperior_Screen_Limit_Percentatge;
	private float defaultRight_Screen_Limit_Percentatge;
	private float defaultLeft_Screen_Limit_Percentatge;
	
	// Pantalla del jugador
	//        _______________________________________________________
	//       |_Left_Screen_Limit_Percentatge__Rigth______Superior   |
	//       |        (12)                     (88)          (94)   | 
	//       |                                                       |
	//       | Inferior            sp                                |
	//       |_________________________________________________(05)__|
	//        
	
	// sp = Screen_Perseus
	// sp.x = ((SCREEN.WIDTH)/2)/SCREEN.WIDTH; sp.y = ((SCREEN.WIDTH)/2)/SCREEN.HEIGHT;
	private Vector3 playerScreenPos;
	
	private Camera _camera;
	private Transform _transform;
	
	private float difference2;

	/// <summary>
	/// Viewport percentages from 0 to 100; each use multiplies by 0.01, so 95 becomes viewport
	/// 0.95.
	/// </summary>
	public float Inferior_Screen_Limit_Percentatge=5; // 5%
	public float Superior_Screen_Limit_Percentatge=95; // 95%
	public float Right_Screen_Limit_Percentatge=88; // 88%
	public float Left_Screen_Limit_Percentatge=12; // 12%

	/// <summary>
	/// Current camera-minus-target offset, eased toward nextDistanceToTarget.
	/// </summary>
	private Vector3 distanceToTarget = Vector3.zero;
	
	//Forces kind of a pre-correction of the camera position
	private Vector3 inBoundaries_distanceToTarget = Vector3.zero;
	
	// Con estas dos variables controlo el comportamiento de la reajustincion de la posicion de la camara
	private float readjustment_x_velocity=0.5f;
	private float readjustment_fov_velocity=0.5f;
	private float readjustment_forward_velocity=0.5f;
	
	private float readjustment_camera_velocity=0.5f;
	
	/// <summary>
	/// Easing rate of the position; the six-argument NextCameraValues overwrites it.
	/// </summary>
	public float readjustment_velocity=1f; // controla con qué suavidad posiciona y reajusta la camara
	
	/// <summary>
	/// These getters return the target values, not the current eased ones.
	/// </summary>
	public Vector3 GetDistanceToTarget()
	{
		return nextDistanceToTarget;
	}
	
	public float GetFOV()
	{
		return nextFOV;
	}
	
	public Vector3 GetForward()
	{
		return nextForward;
	}
	
	public bool GetPerseus_is_dead()
	{
		return perseus_is_dead;
	}
	
	public void SetPerseus_is_dead(bool dead)
	{
		perseus_is_dead=dead;
	}
	
	void Awake () 
	{
		_camera = camera;
		_transform = transform;
		
		// The starting offset comes from where the scene places the camera and Target, so Target
		// must be assigned before Awake.
		distanceToTarget = _transform.position - Target.transform.position;
		inBoundaries_distanceToTarget=distanceToTarget;
		
		nextDistanceToTarget=distanceToTarget;
		nextForward=_transform.forward;
		nextFOV=_camera.fieldOfView;
		
		nextTransitionSpeed=1;
		
		player_physics=Target.GetComponent<PlatformerPhysics>();
		
		// Saves the scene's starting setup as the default right after the next values are copied
		// from it.
		SetCurrentCameraAsDefault();
	}
	
	/// <summary>
	/// Moves the target's pivot a quarter of its collider width along x and half its height up,
	/// shifts it back half its depth on z, and returns the screen pixel position, cached in
	/// playerScreenPos.
	/// </summary>
	public Vector3 GetPlayerScreenPos()
	{
		Vector3 position=Target.transform.position;
		position.x=position.x+Target.collider.bounds.size.x*0.25f;
		position.y=position.y+Target.collider.bounds.size.y*0.5f;
		position.z=position.z-Target.collider.bounds.size.z/2;
		
		playerScreenPos = _camera.WorldToScreenPoint(position);
		return playerScreenPos;
	}
	
	void FixedUpdate()
	{
		if(!perseus_is_dead && Target)
		{		
			/*
				Ajustes para llevar la cámara hasta la posición buscada con las variaciones
				de ángulo, zoom, y desplazamiento de la cma
			 */
			if(!isFixed)
			{
				// Lerp with t = rate × speed × deltaTime eases by a fixed share each step: 0.5 × 1
				// × 0.02 moves 1% of the remaining gap per fixed step.
				distanceToTarget=Vector3.Lerp(distanceToTarget, nextDistanceToTarget, readjustment_x_velocity*nextTransitionSpeed*Time.deltaTime);
				_camera.fieldOfView=Mathf.Lerp(_camera.fieldOfView, nextFOV, readjustment_fov_velocity*nextTransitionSpeed*Time.deltaTime);
				_transform.forward=Vector3.Lerp(_transform.forward, nextForward, readjustment_forward_velocity*nextTransitionSpeed*Time.deltaTime);
				
				Vector3 prev_pos=Vector3.Lerp(_transform.position, Target.transform.position+distanceToTarget, readjustment_velocity*Time.deltaTime);
				// X and Z take the eased value here; Y keeps its value until the grounded check
				// below.
				_transform.position=new Vector3(prev_pos.x, _transform.position.y, prev_pos.z);
				// The vertical follow waits until the player is grounded, on a wall or sliding,
				// unless update_on_air is set.
				if(player_physics.IsOnGround() || player_physics.IsOnWall() || player_physics.IsWallSliding() || update_on_air)
				{
					// Ajuste de la posición Y
					float posy_prev=Mathf.Lerp(_transform.position.y, Target.transform.position.y+distanceToTarget.y, readjustment_velocity*Time.deltaTime);
					_transform.position=new Vector3(_transform.position.x, posy_prev, _transform.position.z);
				}
				
				// Ajuste de la posición X
				float posx=Target.transform.position.x+distanceToTarget.x;
				// With posx just computed, X is set exactly to Target plus offset, replacing the
				// eased X, so horizontal follow has no lag; Y and Z keep their eased values.
				float posy=_transform.position.y;
				float posz=_transform.position.z;
				
				// Ajuste de posición
				_transform.position=new Vector3(posx,posy,posz);
				
				/*
				 * Kind of a user-interface-camera screen limitation
				 */
				if(!CameraShake.isShaking)
				{
					// Obtener la posición de perseus en el viewport
					Vector3 next_posPlayer=Target.transform.position;
					// The top probe sits 85% up the collider's height.
					next_posPlayer.y=next_posPlayer.y+Target.collider.bounds.size.y*0.85f;
					next_posPlayer.z=next_posPlayer.z-Target.collider.bounds.size.z/2;
					Vector3 posPlayer=_camera.WorldToViewportPoint(next_posPlayer);
					float topPercent=posPlayer.y*100;
					
					RaycastHit hit;
					// The ray goes through the top limit line at the player's viewport x. If it
					// hits the Player, the body reaches the line, and the camera rises by the
					// probe's height above the hit point.
					Ray ray=_camera.ViewportPointToRay(new Vector3(posPlayer.x,Superior_Screen_Limit_Percentatge*0.01f,0));
					if(Physics.Raycast(ray, out hit) && hit.collider.CompareTag("Player"))
					{
						float distance=next_posPlayer.y - hit.point.y ;
						
						if(distance > 0)
						{
							_transform.position+=Vector3.up*distance;
						}
					}
					else if(topPercent>Superior_Screen_Limit_Percentatge)
					{
						// Calcular la posición en el mundo en el punto "Superior_Screen_Limit_Percentatge"
						Vector3 SurPos=_camera.ViewportToWorldPoint(new Vector3(posPlayer.x, Superior_Screen_Limit_Percentatge*0.01f, (Target.transform.position.z-_transform.position.z)));
						
						// La distancia la calculamos en el punto z de perseus, ya que el resto no se utilizan
						float distance=next_posPlayer.y - SurPos.y ;
						
						// When the ray misses the player, the limit line's world point at the
						// player's depth is used; the camera rises only when the probe lies above
						// it.
						if(distance > 0)
							_transform.position+=Vector3.up*distance;
					}
					
					// Obtener la posición de perseus en el viewport
					Vector3 next_posPlayer2=Target.transform.position;
					// The bottom probe sits 5% up from the collider's base.
					next_posPlayer2.y=next_posPlayer2.y+Target.collider.bounds.size.y*0.05f;
					next_posPlayer2.z=next_posPlayer2.z-Target.collider.bounds.size.z/2;
					Vector3 posPlayer2=_camera.WorldToViewportPoint(next_posPlayer2);
					float bottomPercent=posPlayer2.y*100;
					
					// This mirrors the top check. Here a negative distance means the probe is
					// below the line, and the camera is lowered by that amount.
					ray=_camera.ViewportPointToRay(new Vector3(posPlayer2.x,Inferior_Screen_Limit_Percentatge*0.01f,0));
					if(Physics.Raycast(ray, out hit) && hit.collider.CompareTag("Player"))
					{
						float distance=next_posPlayer2.y - hit.point.y ;
						
						if(distance < 0)
						{
							_transform.position+=Vector3.up*distance;
						}
					}
					else if(bottomPercent<Inferior_Screen_Limit_Percentatge)
					{
						// Calcular la posición en el mundo en el punto "Inferior_Screen_Limit_Percentatge"
						Vector3 InfPos=_camera.ViewportToWorldPoint(new Vector3(posPlayer2.x, Inferior_Screen_Limit_Percentatge*0.01f, (Target.transform.position.z-_transform.position.z)));
						
						// La distancia la calculamos en el punto z de perseus, ya que el resto no se utilizan
						float distance=next_posPlayer2.y - InfPos.y ;
						
						// Subimos la posición en el eje y la distancia calculada en el mundo, si es inferior
						if(distance < 0)
							_transform.position+=Vector3.up*distance;
					}
					
					Vector3 next_posPlayer3=Target.transform.position;
					// The probes for the right and left edges of the collider.
					next_posPlayer3.x=next_posPlayer3.x+Target.collider.bounds.size.x/2;
					Vector3 posPlayer3=_camera.WorldToViewportPoint(next_posPlayer3);
					float rightPercent=posPlayer3.x*100; 
					
					Vector3 next_posPlayer4=Target.transform.position;
					next_posPlayer4.x=next_posPlayer4.x-Target.collider.bounds.size.x/2;
					Vector3 posPlayer4=_camera.WorldToViewportPoint(next_posPlayer4);
					float leftPercent=posPlayer4.x*100; 
					
					float distanceX=0;
					// Example: with the limit at 88 and the right edge at 90%, distanceX becomes
					// the positive world gap between the edge and the 88% line, and the camera
					// shifts right by it.
					if(rightPercent>Right_Screen_Limit_Percentatge)
					{
						// Calcular la posición en el mundo en el punto "Right_Screen_Limit_Percentatge"
						Vector3 DpPos=_camera.ViewportToWorldPoint(new Vector3(Right_Screen_Limit_Percentatge*0.01f, posPlayer3.y, (Target.transform.position.z-_transform.position.z)));
						
						// La distancia la calculamos en el punto z de perseus, ya que el resto no se utilizan
						distanceX=next_posPlayer3.x - DpPos.x ;
						perseus_is_right=true;
					}
					
					// This runs after the right check, so if both edges are out, the left gap
					// overwrites distanceX and only one shift is applied.
					if(leftPercent < Left_Screen_Limit_Percentatge)
					{
						// Calcular la posición en el mundo en el punto "Left_Screen_Limit_Percentatge"
						Vector3 IpPos=_camera.ViewportToWorldPoint(new Vector3(Left_Screen_Limit_Percentatge*0.01f, posPlayer4.y, (Target.transform.position.z-_transform.position.z)));
						
						// La distancia la calculamos en el punto z de perseus, ya que el resto no se utilizan
						distanceX=next_posPlayer4.x - IpPos.x ;
						perseus_is_left=true;
					}
					
					// Both branches add the same distanceX; the flags are cleared at once, so each
					// frame's checks stand alone.
					if(perseus_is_right)
					{
						_transform.position=_transform.position + Vector3.right*distanceX;
						perseus_is_right=false;
					}
					else if(perseus_is_left)
					{
						_transform.position=_transform.position + Vector3.right*distanceX;
						perseus_is_left=false;
					}
				}
				/* Fin Kind of a user-interface-camera screen limitation */
			}
			else
			{
				// Fixed mode still eases offset, FOV and forward, but moves X and Z toward
				// newCamTransform and leaves Y alone; newCamTransform must be set before isFixed
				// is turned on.
				distanceToTarget=Vector3.Lerp(distanceToTarget, nextDistanceToTarget, readjustment_x_velocity*nextTransitionSpeed*Time.deltaTime);
				_camera.fieldOfView=Mathf.Lerp(_camera.fieldOfView, nextFOV, readjustment_fov_velocity*nextTransitionSpeed*Time.deltaTime);
				_transform.forward=Vector3.Lerp(_transform.forward, nextForward, readjustment_forward_velocity*nextTransitionSpeed*Time.deltaTime);
				
				Vector3 prev_pos=Vector3.Lerp(_transform.transform.position,newCamTransform.position,readjustment_velocity*Time.deltaTime);
				
				_transform.position=new Vector3(prev_pos.x, _transform.position.y, prev_pos.z);
			}
			_transform.localRotation.Set(_transform.localRotation.x, _transform.localRotation.y, 0, _transform.localRotation.w);
		}
	}

	/// <summary>
	/// Editor-only: red lines mark the bottom and top limits, blue lines the left and right, drawn
	/// at twice the near-plane depth.
	/// </summary>
	public void OnDrawGizmosSelected()
	{
		// PantallaPerseus
		Vector3 Li_pos1=camera.ViewportToWorldPoint(new Vector3(0,Inferior_Screen_Limit_Percentatge*0.01f, camera.nearClipPlane*2));
		Vector3 Li_pos2=camera.ViewportToWorldPoint(new Vector3(1,Inferior_Screen_Limit_Percentatge*0.01f, camera.nearClipPlane*2));
		Gizmos.color=Color.red;
		Gizmos.DrawLine(Li_pos1, Li_pos2);
		
		Vector3 Ls_pos1=camera.ViewportToWorldPoint(new Vector3(0, Superior_Screen_Limit_Percentatge*0.01f, camera.nearClipPlane*2));
		Vector3 Ls_pos2=camera.ViewportToWorldPoint(new Vector3(1, Superior_Screen_Limit_Percentatge*0.01f, camera.nearClipPlane*2));
		Gizmos.color=Color.red;
		Gizmos.DrawLine(Ls_pos1, Ls_pos2);
		
		Vector3 Il_pos1=camera.ViewportToWorldPoint(new Vector3(Left_Screen_Limit_Percentatge*0.01f, 0, camera.nearClipPlane*2));
		Vector3 Il_pos2=camera.ViewportToWorldPoint(new Vector3(Left_Screen_Limit_Percentatge*0.01f, 1, camera.nearClipPlane*2));
		Gizmos.color=Color.blue;
		Gizmos.DrawLine(Il_pos1, Il_pos2);
		
		Vector3 Is_pos1=camera.ViewportToWorldPoint(new Vector3(Right_Screen_Limit_Percentatge*0.01f, 0, camera.nearClipPlane*2));
		Vector3 Is_pos2=camera.ViewportToWorldPoint(new Vector3(Right_Screen_Limit_Percentatge*0.01f, 1, camera.nearClipPlane*2));
		Gizmos.color=Color.blue;
		Gizmos.DrawLine(Is_pos1, Is_pos2);
		
		// Draw an icon where the camera will be
		
		Vector3 cam_pos=transform.position-nextDistanceToTarget;
		cam_pos.z=camera.nearClipPlane*2;
		
		Gizmos.DrawIcon(cam_pos,"trollface");
	}

	/// <summary>
	/// Jumps straight to the given values and also makes them the targets, so no easing follows;
	/// readjustment_velocity and isFixed stay as they are.
	/// </summary>
	public void SetCameraValues(Vector3 distance, Vector3 fwd, float fov, float speed)
	{
		distanceToTarget=distance;
		_transform.forward=fwd;
		_camera.fieldOfView=fov;
		_transform.position=Target.transform.position+distanceToTarget;
		NextCameraValues(distance, fwd, fov, speed, readjustment_velocity, isFixed);
	}
	
	/// <summary>
	/// Jumps to Target plus the current offset.
	/// </summary>
	public void UpdatePosition()
	{
		_transform.position=Target.transform.position+distanceToTarget;
	}
	
	/// <summary>
	/// Jumps to the saved defaults and restores the limits and update_on_air; the defaults also
	/// become the targets, at transition speed 1.
	/// </summary>
	public void SetCameraDefaultValues()
	{
		distanceToTarget=defaultDistanceToTarget;
		_transform.forward=defaultForward;
		_camera.fieldOfView=defaultFOV;
		
		_transform.position=Target.transform.position+distanceToTarget;
		
		update_on_air=defaultUpdate_on_air;
		
		Inferior_Screen_Limit_Percentatge=defaultInferior_Screen_Limit_Percentatge;
		Superior_Screen_Limit_Percentatge=defaultSuperior_Screen_Limit_Percentatge;
		Right_Screen_Limit_Percentatge=defaultRight_Screen_Limit_Percentatge;
		Left_Screen_Limit_Percentatge=defaultLeft_Screen_Limit_Percentatge;
		
		NextCameraValues(defaultDistanceToTarget, defaultForward, defaultFOV, 1, readjustment_velocity, isFixed);
	}
	
	/// <summary>
	/// Only the targets change, so FixedUpdate eases there; the screen limits and update_on_air
	/// switch back at once.
	/// </summary>
	public void UseDefaultCamera()
	{
		nextDistanceToTarget=defaultDistanceToTarget;
		nextForward=defaultForward;
		nextFOV=defaultFOV;
		
		update_on_air=defaultUpdate_on_air;
		
		Inferior_Screen_Limit_Percentatge=defaultInferior_Screen_Limit_Percentatge;
		Superior_Screen_Limit_Percentatge=defaultSuperior_Screen_Limit_Percentatge;
		Right_Screen_Limit_Percentatge=defaultRight_Screen_Limit_Percentatge;
		Left_Screen_Limit_Percentatge=defaultLeft_Screen_Limit_Percentatge;
	}
	
	/// <summary>
	/// Stores the target values, not the current eased ones, so a default saved mid-transition is
	/// the transition's end.
	/// </summary>
	public void SetCurrentCameraAsDefault()
	{
		defaultDistanceToTarget=nextDistanceToTarget;
		defaultForward=nextForward;
		defaultFOV=nextFOV;
		
		defaultUpdate_on_air=update_on_air;
		
		defaultInferior_Screen_Limit_Percentatge=Inferior_Screen_Limit_Percentatge;
		defaultSuperior_Screen_Limit_Percentatge=Superior_Screen_Limit_Percentatge;
		defaultRight_Screen_Limit_Percentatge=Right_Screen_Limit_Percentatge;
		defaultLeft_Screen_Limit_Percentatge=Left_Screen_Limit_Percentatge;
	}
	
	/// <summary>
	/// Sets the new targets and the position easing rate, and turns fixed mode on or off.
	/// </summary>
	public void NextCameraValues(Vector3 distance, Vector3 fwd, float fov, float speed, float readjustment, bool _fixed)
	{
		nextDistanceToTarget=distance;
		nextForward=fwd;
		nextFOV=fov;
		nextTransitionSpeed=speed;
		readjustment_velocity=readjustment;
		isFixed=_fixed;
	}
	
	/// <summary>
	/// Switches to fixed mode, easing toward new_cam; readjustment_velocity is left unchanged.
	/// </summary>
	public void NextCameraValues(Transform new_cam, Vector3 distance, Vector3 fwd, float fov, float speed)
	{
		newCamTransform=new_cam;
		
		isFixed=true;

		nextForward=fwd;
		nextFOV=fov;
		nextTransitionSpeed=speed;
		
		nextDistanceToTarget=distance;
	}
}
