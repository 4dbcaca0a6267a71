/*
 * Turns touch and left-mouse input into camera panning, pinch zooming, fling scrolling, dragging
 * of the building being placed, and taps on an isometric island. Each Update fills at most two
 * finger slots from touches or the mouse, runs ProcessFingers to drive a gesture state machine,
 * then EndFingers to drop ended slots, in that order. Afterwards Update advances any camera
 * animation, either an eased move to a target or a decaying fling. Camera moves are kept inside
 * the island's world bounds and zoom range, either by RestrictCameraToBounds or by clamping the
 * target before moving.
 */
using UnityEngine;

namespace LanvoRix {
	/// <summary>
	/// Every method looks up the island through IsometricIsland.Current(this). The virtual hooks
	/// let a subclass gate input, handle taps and choose the initial view.
	/// </summary>
	public class IslandInput : MonoBehaviour {

		/// <summary>
		/// Target eases toward a clamped point over half a second; Deceleration keeps a fling
		/// velocity running after the panning finger lifts.
		/// </summary>
		enum CameraAnimation {
			None,
			Target,
			Deceleration
		}

		/// <summary>
		/// One tracked contact, touch or mouse. Positions are screen pixels and times are
		/// Time.realtimeSinceStartup. velocities is a ring buffer of recent screen-space speeds,
		/// and velocityIndex points at the newest sample.
		/// </summary>
		struct Finger {
			public int id;
			public FingerPhase phase;
			public Vector2 startPosition;
			public float startPositionTime;
			public Vector2 previousPosition;
			public float previousPositionTime;
			public Vector2 currentPosition;
			public float currentPositionTime;
			public Vector2[] velocities;
			public int velocityIndex;
			public int velocityCount;
			public float distance;
			public bool hasMoved;
			public int lastSeenFrameIndex;
		}
		 
		/// <summary>
		/// Began lasts until the contact passes the move threshold, then Moved; Ended marks the
		/// slot for removal by EndFingers at the end of the frame.
		/// </summary>
		enum FingerPhase {
			Began,
			Moved,
			Ended
		}

		/// <summary>
		/// Panning follows one finger, Pinching combines it with a second one, and BuildingPanning
		/// drags the building being placed instead of the camera.
		/// </summary>
		enum State {
			Idle,
			Panning,
			Pinching,
			BuildingPanning
		}

		const int InvalidFingerID = -1;
		const int MouseFingerID = int.MaxValue;
		/// <summary>
		/// Multiplied by island.dpi to get pixels, e.g. 0.15 × 160 dpi = 24 pixels before a touch
		/// counts as moved.
		/// </summary>
		const float MinMovementDistance = 0.15f; // inch
		const int VelocityBufferSize = 5;

		/// <summary>
		/// Set once any touch arrives and never cleared, after which ProcessMouse always returns
		/// early.
		/// </summary>
		bool touchesDetected = false;
		/// <summary>
		/// Both flags are reset at the start of each ProcessTouches; newToucheDetected cancels
		/// camera animations and activeTouches pauses the fling.
		/// </summary>
		bool newToucheDetected = false;
		bool activeTouches = false;
		int fingerCount = 0;
		/// <summary>
		/// Slots 0 to fingerCount-1 are live and are kept packed in arrival order by EndFingers.
		/// </summary>
		Finger[] fingers;
		State state;
		int panningFingerID;
		int pinchingFingerID;
		/// <summary>
		/// World offset between where the drag began and the tile's anchor, so the dragged building
		/// keeps its grab point instead of jumping under the finger.
		/// </summary>
		Vector2 buildingPanningOffset;
		/// <summary>
		/// Compared with each slot's lastSeenFrameIndex to spot touches that vanished without an
		/// Ended phase.
		/// </summary>
		int currentFrameIndex = 0;
		CameraAnimation cameraAnimation;
		Vector2 cameraAnimationSource;
		Vector2 cameraAnimationDestination;
		float cameraAnimationStart;
		float cameraAnimationDuration;
		AnimationCurve cameraAnimationCurve;
		Vector2 cameraAnimationVelocity;

		protected virtual void Awake() {
			touchesDetected = false;
			newToucheDetected = false;
			activeTouches = false;
			fingerCount = 0;
			// Two slots cap tracking at two contacts; each slot gets its own velocity array here
			// and keeps it for the component's lifetime.
			fingers = new Finger[2];
			for (int i = 0; i < fingers.Length; i++) {
				fingers[i].id = InvalidFingerID;
				fingers[i].velocities = new Vector2[VelocityBufferSize];
			}
			state = State.Idle;
			panningFingerID = InvalidFingerID;
			pinchingFingerID = InvalidFingerID;
			cameraAnimation = CameraAnimation.None;
		}

		protected virtual void Start() {
		}


		protected virtual void Update() {
			currentFrameIndex++;
			if (ShouldProcessInput()) {
				ProcessInput();
			}

			// The curve is keyed on absolute realtime from start to start + 0.5 s with clamped
			// wrap modes, so evaluating it at the current time gives eased progress from 0 to 1.
			if (cameraAnimation == CameraAnimation.Target) {
				Camera cam = IsometricIsland.Current(this).islandCamera;

				Vector3 pos = cam.transform.position;
				float t = cameraAnimationCurve.Evaluate(Time.realtimeSinceStartup);
				// Snaps exactly onto the destination once finished, so rounding in the
				// interpolation leaves no offset.
				if (t >= 1) {
					// animation done
					pos.x = cameraAnimationDestination.x;
					pos.y = cameraAnimationDestination.y;
					cameraAnimation = CameraAnimation.None;
				}
				else {
					pos.x = cameraAnimationSource.x + (cameraAnimationDestination.x - cameraAnimationSource.x) * t;
					pos.y = cameraAnimationSource.y + (cameraAnimationDestination.y - cameraAnimationSource.y) * t;
				}
				cam.transform.position = pos;
			}

			// The fling runs only while nothing touches the screen; otherwise a fresh touch
			// cancels any animation, including a Target move.
			if (!activeTouches && cameraAnimation == CameraAnimation.Deceleration) {
				IsometricIsland island = IsometricIsland.Current(this);
				Camera cam = island.islandCamera;

				// cameraAnimationStart is reset every frame below, so t is the time since the
				// previous step and the decay compounds frame by frame.
				float t = Time.realtimeSinceStartup - cameraAnimationStart;
				// Velocity keeps 5% of its value per second; e.g. a 0.5 s step multiplies it by
				// about 0.22.
				float s = Mathf.Pow(0.05f, t);  // deceleration ratio
				float r = island.islandWorldBounds.extents.y / cam.orthographicSize;   // world <-> pixels
				cameraAnimationVelocity *= s;

				float velocityMagnitude = Mathf.Sqrt(cameraAnimationVelocity.x * cameraAnimationVelocity.x + cameraAnimationVelocity.y * cameraAnimationVelocity.y);

				Vector3 pos = cam.transform.position;
				// The velocity is in screen pixels per second and is divided by r before being
				// applied as a world offset.
				pos.x += cameraAnimationVelocity.x / r * t;
				pos.y += cameraAnimationVelocity.y / r * t;

				cam.transform.position = pos;

				RestrictCameraToBounds();

				// The fling stops once its speed falls below 10 units of the finger's screen-pixel
				// velocity per second.
				if (velocityMagnitude < 10f) {
					cameraAnimation = CameraAnimation.None;
				}
				else {
					cameraAnimationStart = Time.realtimeSinceStartup;
				}
			}
			else if (newToucheDetected) {
				CancelCameraAnimation();
			}
		}

		/// <summary>
		/// Sets the zoom from GetInitialCameraPPI and the position from GetInitialCameraPosition,
		/// keeps the camera's z, then clamps.
		/// </summary>
		public void SetInitialCameraBounds() {
			IsometricIsland island = IsometricIsland.Current(this);
			Camera cam = island.islandCamera;
			
			float initialPPI = GetInitialCameraPPI();
			
			// Inverse of the PPI formula in RestrictCameraToBounds; e.g. 200 PPI, a
			// 1000-pixel-high view, 100 pixelsPerUnit and 160 dpi give 200×1000/(2×100×160) =
			// 6.25.
			cam.orthographicSize = initialPPI * cam.pixelRect.height / (2 * island.pixelsPerUnit * island.dpi);
			Vector3 cameraPos = GetInitialCameraPosition();
			cameraPos.z = cam.transform.position.z;
			cam.transform.position = cameraPos;

			RestrictCameraToBounds();
		}

		/// <summary>
		/// Clamps the zoom into the island's min to max pixels-per-inch range first, because the
		/// edge tests below use the resulting orthographicSize.
		/// </summary>
		public void RestrictCameraToBounds() {
			IsometricIsland island = IsometricIsland.Current(this);
			Camera cam = island.islandCamera;
			Bounds bounds = island.islandWorldBounds;

			// Grows with orthographicSize; with the numbers above, 6.25×2×100/1000×160 gives back
			// 200.
			float currentPPI = cam.orthographicSize * 2 * island.pixelsPerUnit / cam.pixelRect.height * island.dpi;
			if (currentPPI < island.minPixelsPerInch) {
				cam.orthographicSize = island.minPixelsPerInch * cam.pixelRect.height / (2 * island.pixelsPerUnit * island.dpi);
			}
			else if (currentPPI > island.maxPixelsPerInch) {
				cam.orthographicSize = island.maxPixelsPerInch * cam.pixelRect.height / (2 * island.pixelsPerUnit * island.dpi);
			}

			Vector3 pos = cam.transform.position;
			// The view's half-width is orthographicSize × aspect and its half-height is
			// orthographicSize.
			if (pos.x - cam.orthographicSize * cam.aspect < bounds.min.x) {
				pos.x = bounds.min.x + cam.orthographicSize * cam.aspect;
			}
			if (pos.y - cam.orthographicSize < bounds.min.y) {
				pos.y = bounds.min.y + cam.orthographicSize;
			}
			// Max edges are checked after the min edges; when the view is larger than the bounds
			// on an axis, it is centered on that axis instead.
			if (pos.x + cam.orthographicSize * cam.aspect > bounds.max.x) {
				if (cam.orthographicSize * cam.aspect > bounds.extents.x) {
					pos.x = bounds.center.x;
				}
				else {
					pos.x = bounds.max.x - cam.orthographicSize * cam.aspect;
				}
			}
			if (pos.y + cam.orthographicSize > bounds.max.y) {
				if (cam.orthographicSize > bounds.extents.y) {
					pos.y = bounds.center.y;
				}
				else {
					pos.y = bounds.max.y - cam.orthographicSize;
				}
			}
			cam.transform.position = pos;
		}

		/// <summary>
		/// Adds half a unit on u and v to the cell's grid point before converting it to world
		/// space.
		/// </summary>
		public void CenterViewOn(GridIndex index, bool animated) {
			GridPoint targetPoint = new GridPoint(index);
			targetPoint.u += 0.5f;
			targetPoint.v += 0.5f;
			CenterViewOn(targetPoint, animated);
		}

		public void CenterViewOn(GridPoint point, bool animated) {
			IsometricIsland island = IsometricIsland.Current(this);

			// Grid positions are relative to the grid's transform, so its position is added to get
			// island coordinates.
			Vector2 targetIslandCoordinate = (Vector2)island.grid.transform.position + island.grid.GetPositionForGridPoint(point);
			CenterViewOn(targetIslandCoordinate, animated);
		}

		/// <summary>
		/// Uses the sprite's bounds center when a SpriteRenderer is present, otherwise the
		/// transform position.
		/// </summary>
		public void CenterViewOn(GameObject gameObject, bool animated) {
			SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
			if (renderer == null) {
				CenterViewOn((Vector2)gameObject.transform.position, animated);
			}
			else {
				CenterViewOn((Vector2)renderer.bounds.center, animated);
			}
		}

		/// <summary>
		/// Does nothing unless the state is Idle, so a drag or pinch in progress keeps control of
		/// the camera.
		/// </summary>
		public void CenterViewOn(Vector2 target, bool animated) {
			if (state != State.Idle) {
				return;
			}

			IsometricIsland island = IsometricIsland.Current(this);
			Camera cam = island.islandCamera;
			Bounds bounds = island.islandWorldBounds;

			Vector2 extents;
			extents.x = cam.orthographicSize * cam.aspect;
			extents.y = cam.orthographicSize;

			if (extents.x > bounds.extents.x) {		// target camera is wider than our bounds
				target.x = bounds.center.x;
			}
			else if (target.x - extents.x < bounds.min.x) {
				target.x = bounds.min.x + extents.x;
			}
			else if (target.x + extents.x > bounds.max.x) {
				target.x = bounds.max.x - extents.x;
			}

			if (extents.y > bounds.extents.y) {		// target camera is taller than our bounds
				target.y = bounds.center.y;
			}
			else if (target.y - extents.y < bounds.min.y) {
				target.y = bounds.min.y + extents.y;
			}
			else if (target.y + extents.y > bounds.max.y) {
				target.y = bounds.max.y - extents.y;
			}

			// An animated move records source and destination and lets Update interpolate between
			// them over 0.5 s; otherwise the camera jumps at once and keeps its z.
			if (animated) {
				cameraAnimationSource = cam.transform.position;
				cameraAnimationDestination = target;
				cameraAnimationStart = Time.realtimeSinceStartup;
				cameraAnimationDuration = 0.5f;
                cameraAnimationCurve = AnimationCurve.EaseInOut(cameraAnimationStart, 0, cameraAnimationStart + cameraAnimationDuration, 1);
                cameraAnimationCurve.preWrapMode = WrapMode.ClampForever;
                cameraAnimationCurve.postWrapMode = WrapMode.ClampForever;
				cameraAnimation = CameraAnimation.Target;
				
			}
			else {
				Vector3 pos = cam.transform.position;
				pos.x = target.x;
				pos.y = target.y;
				cam.transform.position = pos;
			}
		}

		public void CancelCameraAnimation() {
			cameraAnimation = CameraAnimation.None;
		}

		protected virtual bool ShouldProcessInput() {
			return true;
		}

		/// <summary>
		/// Sampling must come before ProcessFingers, and EndFingers must come last, because it
		/// overwrites previous positions and removes ended slots.
		/// </summary>
		protected void ProcessInput() {
			ProcessTouches();
			ProcessMouse();
			ProcessFingers();
			EndFingers();
		}

		/// <summary>
		/// Routes a screen-space tap by priority: road placement while building, then destroyer
		/// mode, then a Clickable under the tap, then a hidden tile's Clickable. Returns true when
		/// something used the tap; ProcessFingers ignores the result.
		/// </summary>
		protected virtual bool HandleTapAt(Vector2 position) {
			IsometricIsland island = IsometricIsland.Current(this);
			Vector2 worldPosition = (Vector2)island.islandCamera.ScreenToWorldPoint(position); 

			if (island.builder != null) {
				// In building or road mode only taps on valid road cells are handled, and every
				// other tap returns false without reaching the later handlers.
				if (island.builder.isBuilding || island.builder.isBuildingRoad) {
					if (island.builder.isBuildingRoad && island.grid != null) {	// only interested in taps to create roads?
						GridIndex gridIndex = island.grid.ConvertIslandCoordinateToGridIndex(worldPosition);
						if (gridIndex.isInvalid) {
							return false;
						}
						island.builder.UpdateRoad(gridIndex);
						return true;
					}
					return false;
				}
			}

			GameObject gameObject = GetClosestGameObjectAt(worldPosition);
			if (island.destroyer != null && island.destroyer.isDestroying && island.grid != null) {
				// destroyer active, all taps should be intercepted
				Building building = null;
				if (gameObject != null) {
					building = gameObject.GetComponent<Building>();
				}
				if (building != null) {
					island.destroyer.ClickedBuilding(building);
					return true;
				}
				else {
					// When no Building is hit, the tap falls back to a Road on the tapped grid
					// cell.
					GridIndex gridIndex = island.grid.ConvertIslandCoordinateToGridIndex(worldPosition);
					if (!gridIndex.isInvalid) {
						GridElement gridElement = island.grid[gridIndex];
						if (gridElement.Tile != null) {
							Road road = gridElement.Tile.GetComponent<Road>();
							if (road != null) {
								island.destroyer.ClickedRoad(road);
								return true;
							}
						}
					}
				}
			}
			else if (gameObject != null) {
				Clickable clickable = gameObject.GetComponent<Clickable>();
				if (clickable != null) {
					clickable.OnClick(clickable.gameObject);
					return true;
				}
			}
			else if (island.builder != null && island.builder.tilesHidden && island.grid != null) {
				GridIndex gridIndex = island.grid.ConvertIslandCoordinateToGridIndex(worldPosition);
				if (!gridIndex.isInvalid) {
					GridTile tile = island.grid[gridIndex].Tile;
					if (tile != null) {
						Clickable clickable = tile.GetComponent<Clickable>();
						if (clickable != null) {
							clickable.OnClick(tile.gameObject);
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Among all colliders at the point, picks the one whose transform has the lowest z;
		/// returns null when none overlap.
		/// </summary>
		protected GameObject GetClosestGameObjectAt(Vector2 position) {
			Transform closest = null;
			var results = Physics2D.OverlapPointAll(position);
			foreach (Collider2D hit in results) {
				if (closest == null || hit.transform.position.z < closest.transform.position.z) {
					closest = hit.transform;
				}
			}
			
			if (closest == null) {
				return null;
			}
			
			return closest.gameObject;
		}

		/// <summary>
		/// The midpoint of the allowed range; subclasses may override it.
		/// </summary>
		protected virtual float GetInitialCameraPPI() {
			IsometricIsland island = IsometricIsland.Current(this);
			return (island.minPixelsPerInch + island.maxPixelsPerInch) * 0.5f;
		}

		protected virtual Vector2 GetInitialCameraPosition() {
			IsometricIsland island = IsometricIsland.Current(this);
			return island.islandWorldBounds.center;
		}

		/// <summary>
		/// Syncs the finger slots with Input.touches, updates positions, the moved flag and
		/// velocity samples, then ends slots whose touch was not reported this frame.
		/// </summary>
		void ProcessTouches() {
			IsometricIsland island = IsometricIsland.Current(this);

			newToucheDetected = false;
			activeTouches = false;
			if (Input.touchCount > 0) {
				touchesDetected = true;

				Touch[] touches = Input.touches;
				foreach(Touch touch in touches) {
					int index = -1;

					if (touch.phase == TouchPhase.Began) {
						newToucheDetected = true;
						activeTouches = true;
						// A new touch is dropped when both slots are in use or when it starts
						// outside the camera's pixel rectangle.
						if (fingerCount < fingers.Length) {
							if (island.islandCamera.pixelRect.Contains(touch.position)) {
								index = fingerCount;
								fingers[index].id = touch.fingerId;
								fingers[index].phase = FingerPhase.Began;
								fingers[index].startPosition = touch.position;
								fingers[index].startPositionTime = Time.realtimeSinceStartup;
								fingers[index].previousPosition = touch.position;
								fingers[index].previousPositionTime = Time.realtimeSinceStartup;
								fingers[index].hasMoved = false;
								// Starting at -1 makes the first sample land in slot (−1 + 1) % 5
								// = 0.
								fingers[index].velocityIndex = InvalidFingerID;
								fingers[index].velocityCount = 0;
								fingerCount++;
							}
						}
					}
					else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
						index = IndexOfFingerID(touch.fingerId);
						if (index >= 0) {
							fingers[index].phase = FingerPhase.Ended;
						}
					}
					else {
						// Moved and Stationary touches just refresh their slot.
						activeTouches = true;
						index = IndexOfFingerID(touch.fingerId);
					}

					if (index >= 0) {
						fingers[index].lastSeenFrameIndex = currentFrameIndex;
						fingers[index].currentPosition = touch.position;
						fingers[index].currentPositionTime = Time.realtimeSinceStartup;
						fingers[index].distance = (fingers[index].currentPosition - fingers[index].startPosition).magnitude;
						// Only a Began finger is promoted to Moved; an Ended finger stays Ended.
						if (!fingers[index].hasMoved && fingers[index].distance > MinMovementDistance * island.dpi) {
							fingers[index].hasMoved = true;
							if (fingers[index].phase == FingerPhase.Began) {
								fingers[index].phase = FingerPhase.Moved;
							}
						}
						// On the Began frame the previous and current times are equal, so no
						// velocity sample is taken until the next frame.
						float deltaTime = fingers[index].currentPositionTime - fingers[index].previousPositionTime;
						if (deltaTime > 0) {
							Vector2 velocity;
							velocity.x = (fingers[index].currentPosition.x - fingers[index].previousPosition.x) / deltaTime;
							velocity.y = (fingers[index].currentPosition.y - fingers[index].previousPosition.y) / deltaTime;
							// The ring index runs 0, 1, 2, 3, 4, 0…, and velocityCount stops at 5.
							fingers[index].velocityIndex = (fingers[index].velocityIndex + 1) % VelocityBufferSize;
							fingers[index].velocities[fingers[index].velocityIndex] = velocity;
							if (fingers[index].velocityCount < VelocityBufferSize) {
								fingers[index].velocityCount++;
							}
						}
					}
				}
			}

			// mark fingers that disappeared as ended
			for (int i = 0; i < fingerCount; i++) {
				// Touch slots not updated this frame are ended; the mouse slot is exempt because
				// ProcessMouse never sets lastSeenFrameIndex.
				if (fingers[i].id != MouseFingerID && currentFrameIndex - fingers[i].lastSeenFrameIndex > 0) {
					fingers[i].phase = FingerPhase.Ended;
				}
			}
		}

		/// <summary>
		/// Drives a single slot from the left mouse button and zooms with the scroll wheel.
		/// </summary>
		void ProcessMouse() {
			if (touchesDetected) {
				return;
			}

			IsometricIsland island = IsometricIsland.Current(this);

			int index = InvalidFingerID;
			if (Input.GetMouseButtonDown(0)) {
				if (fingerCount < fingers.Length) {
					if (island.islandCamera.pixelRect.Contains(Input.mousePosition)) {
						index = fingerCount;
						fingers[index].id = MouseFingerID;
						fingers[index].phase = FingerPhase.Began;
						fingers[index].startPosition = Input.mousePosition;
						fingers[index].startPositionTime = Time.realtimeSinceStartup;
						fingers[index].previousPosition = Input.mousePosition;
						fingers[index].previousPositionTime = Time.realtimeSinceStartup;
						fingers[index].hasMoved = false;
						fingers[index].velocityIndex = InvalidFingerID;
						fingers[index].velocityCount = 0;
						fingerCount++;
					}
				}
			}

			if (Input.GetMouseButtonUp(0)) {
				index = IndexOfFingerID(MouseFingerID);
				if (index >= 0) {
					fingers[index].phase = FingerPhase.Ended;
				}
			}
			else if (Input.GetMouseButton(0)) {
				index = IndexOfFingerID(MouseFingerID);
			}

			if (!Mathf.Approximately(0f, Input.GetAxis("Mouse ScrollWheel"))) {
				float zoomSpeed = 300;
				// Scrolling up shrinks orthographicSize; e.g. an axis value of 0.1 changes it by
				// −30 before clamping.
				island.islandCamera.orthographicSize += -Input.GetAxis("Mouse ScrollWheel") * zoomSpeed;
				RestrictCameraToBounds();
			}

			// ProcessMouse records no velocity samples, so a mouse pan ends with velocityCount 0
			// and starts no fling.
			if (index >= 0) {
				fingers[index].currentPosition = Input.mousePosition;
				fingers[index].currentPositionTime = Time.realtimeSinceStartup;
				fingers[index].distance = (fingers[index].currentPosition - fingers[index].startPosition).magnitude;
				// The mouse uses 0.12 inch as its move threshold.
				if (!fingers[index].hasMoved && fingers[index].distance >= 0.12f * island.dpi) {
					fingers[index].hasMoved = true;
					if (fingers[index].phase == FingerPhase.Began) {
						fingers[index].phase = FingerPhase.Moved;
					}
				}
			}
		}

		/// <summary>
		/// Advances the gesture state machine from the finger phases, then applies this frame's
		/// pan, pinch zoom or building drag. It runs before EndFingers, so previousPosition still
		/// holds last frame's value.
		/// </summary>
		void ProcessFingers() {
			IsometricIsland island = IsometricIsland.Current(this);
			Camera cam = island.islandCamera;

			for (int i = 0; i < fingerCount; i++) {
				// A finger stays in Moved on every later frame, so these transitions are
				// re-checked each frame; in Idle the first moved finger becomes the panning
				// finger.
				if (fingers[i].phase == FingerPhase.Moved) {
					switch(state) {
					case State.Idle:
						CancelCameraAnimation();
						state = State.Panning;
						panningFingerID = fingers[i].id;
						// if we're in building mode and the start gesture of the pan is over the currently placing building,
						// think of it as an attempt to move the current building around
						if (island.grid != null && island.builder != null && island.builder.isBuilding) {
							GameObject gameObject = GetClosestGameObjectAt(cam.ScreenToWorldPoint(fingers[i].startPosition));
							if (gameObject != null) {
								GridTile tile = gameObject.GetComponent<GridTile>();
								if (tile != null && tile == island.builder.currentTile) {
									state = State.BuildingPanning;
									// The anchor is the tile's origin plus half an element height,
									// offset by the grid's position.
									buildingPanningOffset = (Vector2)cam.ScreenToWorldPoint(fingers[i].startPosition) -
										((Vector2)tile.grid.transform.position +
											tile.element.Origin + new Vector2(0f, island.grid.elementSize.y * 0.5f));
								}
							}
						}
						break;
					case State.Panning:
						// A second moving finger turns a pan into a pinch; in BuildingPanning or
						// Pinching, extra fingers are ignored.
						if (fingers[i].id != panningFingerID) {
							state = State.Pinching;
							pinchingFingerID = fingers[i].id;
						}
						break;
					}
				}
				else if (fingers[i].phase == FingerPhase.Ended) {
					switch(state) {
					case State.Panning:
					case State.BuildingPanning:
						if (fingers[i].id == panningFingerID) {
							state = State.Idle;
							panningFingerID = InvalidFingerID;
							if (fingers[i].velocityCount > 0) {
								Vector2 velocity = Vector2.zero;

								// Averages up to five of the newest samples, walking backwards
								// with wraparound; e.g. count 3 with velocityIndex 1 reads slots
								// 1, 0 and 4.
								int count = fingers[i].velocityCount;
								for (int n = 0; n < count; n++) {
									int bufferIndex = fingers[i].velocityIndex - n;
									if (bufferIndex < 0) {
										bufferIndex += VelocityBufferSize;
									}
									velocity += fingers[i].velocities[bufferIndex];
								}
								velocity /= count;
								// Flings only when the average speed is above 0.2 inch per second;
								// the velocity is negated because the camera moves opposite to the
								// finger.
								if (velocity.magnitude / island.dpi > 0.2f) {
									cameraAnimation = CameraAnimation.Deceleration;
									cameraAnimationStart = Time.realtimeSinceStartup;
									cameraAnimationVelocity = -velocity;
								}
							}
						}
						break;
					case State.Pinching:
						// When the panning finger lifts, the pinching finger takes over the pan.
						if (fingers[i].id == panningFingerID) {
							state = State.Panning;
							panningFingerID = pinchingFingerID;
							pinchingFingerID = InvalidFingerID;
						}
						else if (fingers[i].id == pinchingFingerID) {
							state = State.Panning;
							pinchingFingerID = InvalidFingerID;
						}
						break;
					}

					// A finger that never passed the move threshold counts as a tap, whatever the
					// state.
					if (!fingers[i].hasMoved) {
						HandleTapAt(fingers[i].currentPosition);
					}
				}
			}

			if (state == State.Panning || state == State.Pinching) {
				// pan and zoom among fingers mapping to panning finger and pinching finger

				int panningFingerIndex = IndexOfFingerID(panningFingerID);
				int pinchingFingerIndex = state == State.Pinching ? IndexOfFingerID(pinchingFingerID) : InvalidFingerID;

				Vector2 previousPosition;
				Vector2 currentPosition;
				if (state == State.Pinching) {
					previousPosition.x = (fingers[panningFingerIndex].previousPosition.x + fingers[pinchingFingerIndex].previousPosition.x) * 0.5f;
					previousPosition.y = (fingers[panningFingerIndex].previousPosition.y + fingers[pinchingFingerIndex].previousPosition.y) * 0.5f;
					currentPosition.x = (fingers[panningFingerIndex].currentPosition.x + fingers[pinchingFingerIndex].currentPosition.x) * 0.5f;
					currentPosition.y = (fingers[panningFingerIndex].currentPosition.y + fingers[pinchingFingerIndex].currentPosition.y) * 0.5f;
				}
				else {
					previousPosition = fingers[panningFingerIndex].previousPosition;
					currentPosition = fingers[panningFingerIndex].currentPosition;
				}

				Vector3 delta;
				// Pixel motion is scaled by the view's world size over its pixel size and negated
				// so the content follows the finger; e.g. a 100-pixel drag on a 1000-pixel-wide
				// view that is 20 units wide moves the camera −2 units.
				delta.x = - (currentPosition.x - previousPosition.x) / cam.pixelRect.width * (cam.orthographicSize * 2f * cam.aspect);
				delta.y = - (currentPosition.y - previousPosition.y) / cam.pixelRect.height * (cam.orthographicSize * 2f);
				delta.z = 0;
				cam.transform.position += delta;

				if (state == State.Pinching) {		// pinch zoom
					float previousDistance = (fingers[panningFingerIndex].previousPosition - fingers[pinchingFingerIndex].previousPosition).magnitude;
					float currentDistance = (fingers[panningFingerIndex].currentPosition - fingers[pinchingFingerIndex].currentPosition).magnitude;

					// The PPI the zoom would produce; if it is out of range, currentDistance is
					// recomputed so the ratio lands exactly on the limit. Spreading the fingers
					// from 100 to 200 pixels halves orthographicSize.
					float currentPPI = cam.orthographicSize * (previousDistance / currentDistance) * 2 * island.pixelsPerUnit / cam.pixelRect.height * island.dpi;
					if (currentPPI < island.minPixelsPerInch) {
						currentDistance = cam.orthographicSize * 2 * previousDistance * island.pixelsPerUnit * island.dpi / (island.minPixelsPerInch * cam.pixelRect.height);
					}
					else if (currentPPI > island.maxPixelsPerInch) {
						currentDistance = cam.orthographicSize * 2 * previousDistance * island.pixelsPerUnit * island.dpi / (island.maxPixelsPerInch * cam.pixelRect.height);
					}

					// zoom camera
					cam.orthographicSize *= previousDistance / currentDistance;

					// also pan camera so it stays in reference to the pinched area
					delta.x = (currentPosition.x - cam.pixelRect.center.x) / cam.pixelRect.width * (cam.orthographicSize * 2f * cam.aspect) * ((currentDistance - previousDistance) / previousDistance);
					// Shifts by the midpoint's offset from the view center times the relative
					// distance change, so the area under the fingers stays in place while zooming.
					delta.y = (currentPosition.y - cam.pixelRect.center.y) / cam.pixelRect.height * (cam.orthographicSize * 2f) * ((currentDistance - previousDistance) / previousDistance);
					delta.z = 0;
					cam.transform.position += delta;

				}

				RestrictCameraToBounds();
			}
			else if (state == State.BuildingPanning) {
				int panningFingerIndex = IndexOfFingerID(panningFingerID);
				// Drags the building, not the camera, so no bounds clamp is needed; the grab
				// offset is removed before finding the grid cell.
				GridIndex gridIndex = island.grid.ConvertIslandCoordinateToGridIndex((Vector2)cam.ScreenToWorldPoint(fingers[panningFingerIndex].currentPosition) - buildingPanningOffset);
				island.builder.UpdateBuild(gridIndex);
			}
		}

		/// <summary>
		/// Removes Ended slots by shifting later slots down, which keeps arrival order. Struct
		/// copies would leave two slots sharing one velocity array, so the removed slot's array is
		/// handed to the freed last slot.
		/// </summary>
		void EndFingers() {
			int i = 0;
			while (i < fingerCount) {
				if (fingers[i].phase == FingerPhase.Ended) {
					Vector2[] freedVelocities = fingers[i].velocities;
					for (int j = i; j < fingerCount - 1; j++) {
						fingers[j] = fingers[j + 1];
					}
					fingers[fingerCount - 1].velocities = freedVelocities;
					fingers[fingerCount - 1].id = InvalidFingerID;
					fingerCount--;
				}
				else {
					// Surviving fingers roll current into previous, so the next frame's deltas and
					// velocities cover a single frame.
					fingers[i].previousPosition = fingers[i].currentPosition;
					fingers[i].previousPositionTime = fingers[i].currentPositionTime;
					i++;
				}
			}
		}

		/// <summary>
		/// Returns InvalidFingerID (-1) when no slot has the id.
		/// </summary>
		int IndexOfFingerID(int id) {
			for (int i = 0; i < fingers.Length; i++) {
				if (fingers[i].id == id) {
					return i;
				}
			}
			return InvalidFingerID;
		}
	}
}
