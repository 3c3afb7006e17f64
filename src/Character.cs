/*
 * Moves a piece across a square grid one cell at a time and tracks a state that both game logic
 * and the Animator read. ShowUpAtCell places the piece and plays an arrival effect, during which
 * the piece counts as dead. MoveOneCell turns the piece and starts a timed slide to the
 * neighbouring cell, and SetState keeps the state field and the animator triggers in step. Die,
 * Stop and the teleport trigger interrupt movement. The kick-up coroutines hand the body to
 * physics for one second and then take it back.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Character : MonoBehaviour {
    public enum State { NONE = -2, IDLE = -1, MOVING = 0, FINISHED_MOVING = 1, DEAD = 2 };
    /// <summary>
    /// Apart from UNDEFINED, directions are listed clockwise from UP.
    /// </summary>
    public enum Direction { UNDEFINED = -1, UP, RIGHT, DOWN, LEFT };

    public Vector2 startCell;
    public GameObject showUpParticle;

    [HideInInspector]
    public Vector2 currentCell;

    [HideInInspector]
    public float cellSize;

    [HideInInspector]
    public Direction currentHeading;
    [HideInInspector]
    public Direction nextHeading;
    [HideInInspector]
	public State state;

    /// <summary>
    /// Handle of the slide started by MoveOneCell, kept so that a new move or Stop can cancel the
    /// slide in progress.
    /// </summary>
    protected Coroutine moveToCoroutine = null;
    protected Vector3 deadPosition;

	public float startSpeed = 5f;

	[HideInInspector]
    public float speed = 2.5f;

    private void Start () {
        this.speed = this.startSpeed;
        currentCell.x = startCell.x;
        currentCell.y = startCell.y;
    }

    public virtual void ShowUpAtCell (Vector2 cellPos, float cellSize) {
        this.cellSize = cellSize;
        currentCell = cellPos;
        currentHeading = Direction.UP;
        nextHeading = Direction.UNDEFINED;
        // Cell (x, y) maps to local x and z scaled by cell size, so cell (3, 4) with size 2 sits
        // at (6, 0, 8).
        transform.localPosition = new Vector3 (cellPos.x * cellSize, 0, cellPos.y * cellSize);
        transform.rotation = Quaternion.identity;

        StartCoroutine(AppearFromSky());
    }

    protected IEnumerator AppearFromSky () {
        Renderer renderer = GetComponentInChildren<MeshRenderer>();

        // While the effect plays, the state is DEAD. MoveOneCell therefore refuses moves and
        // IsDead returns true until IDLE is set at the end.
        state = State.DEAD;
        renderer.enabled = false;

        GameObject showUpObj = Instantiate(showUpParticle, transform.position, showUpParticle.transform.rotation);

        // The wait equals the main duration of the first particle system found under the spawned
        // effect.
        yield return new WaitForSeconds(showUpObj.GetComponentInChildren<ParticleSystem>().main.duration);
        Destroy(showUpObj);
        
        renderer.enabled = true;
        SetState(State.IDLE);
    }

    protected IEnumerator DisappearIntoSky () {
        yield return null;
    }

    public void Turn (Direction toDirection) {
        currentHeading = toDirection;

        // UP faces 0°, RIGHT 270° and DOWN 180°; any other value, UNDEFINED included, falls
        // through to 90°.
        if (toDirection == Direction.UP) {
            transform.rotation = Quaternion.Euler (0, 0, 0);
        } else if (toDirection == Direction.RIGHT) {
            transform.rotation = Quaternion.Euler (0, 270, 0);
        } else if (toDirection == Direction.DOWN) {
            transform.rotation = Quaternion.Euler (0, 180, 0);
        } else {
            transform.rotation = Quaternion.Euler (0, 90, 0);
        }
    }

    public void MoveOneCell (Direction direction) {
        // The heading is recorded before the guard, so a refused move still changes
        // currentHeading.
        currentHeading = direction;

		// A move is ignored while another slide runs, or while the piece is dead or still
		// appearing; IDLE and FINISHED_MOVING both allow it.
		if (state == State.MOVING || state == State.DEAD || direction == Direction.UNDEFINED)
        {
            return;
        }

		// Time per cell is cell size divided by speed, so size 2 at speed 5 gives 0.4 seconds.
		var duration = cellSize / speed;
		Turn(direction);

        var destCell = MiscUtil.FindDestinationCell(currentCell, direction);
        var toPosition = new Vector3(destCell.x * cellSize, transform.localPosition.y, destCell.y * cellSize);
        if (moveToCoroutine != null) {
            StopCoroutine(moveToCoroutine);
        }
        moveToCoroutine = StartCoroutine(MoveTo(toPosition, duration));
    }

    protected IEnumerator MoveTo (Vector3 toPos, float duration) {
        var startTime = Time.time;
        // The slide starts from the current position, not the cell centre. The final assignment
        // snaps exactly onto the target, because the last frame's fraction stays below 1.
        var fromPos = transform.localPosition;
        SetState(State.MOVING);

        while (Time.time < startTime + duration) {
            transform.localPosition = Vector3.Lerp(fromPos, toPos, (Time.time - startTime) / duration);
            yield return null;
        }
        transform.localPosition = toPos;
        SetState(State.FINISHED_MOVING);
    }

    public void SetState (State newState) {
        state = newState;
        
        // Only IDLE and MOVING fire triggers; FINISHED_MOVING and DEAD change the field alone. Run
        // is reset first so that a pending Run trigger cannot fire after Idle.
        var animator = GetComponentInChildren<Animator>();
        if (animator == null) {
            return;
        }

        if (newState == State.IDLE) {
            animator.ResetTrigger("Run");
            animator.SetTrigger("Idle");
        }
        else if (newState == State.MOVING) {
            animator.SetTrigger("Run");
        }
    }

    public void Stop () {
        if (moveToCoroutine != null) {
            StopCoroutine(moveToCoroutine);
        }
        SetState(State.IDLE);
    }

    public virtual void Die () {
        // Stopping every coroutine cancels any slide, arrival effect or kick in progress before
        // the state becomes DEAD.
        StopAllCoroutines();

        SetState(State.DEAD);
        deadPosition = transform.localPosition;

        var hitObj = GameObject.Instantiate(UIManager.Instance.hitParticlePrefab);
        hitObj.transform.parent = transform;
        hitObj.transform.localPosition = Vector3.zero;
    }

    public bool IsDead () {
        return state == State.DEAD;
    }

    /// <summary>
    /// Hands the body to physics with a random upward launch and spin for one second, then restores
    /// the kinematic, trigger-only setup.
    /// </summary>
    protected IEnumerator KickedUp() {
        var kickTravelDuration = 1f;
        GetComponent<Rigidbody> ().isKinematic = false;
        GetComponent<Rigidbody> ().useGravity = true;
        GetComponent<BoxCollider> ().isTrigger = false;
        GetComponent<Rigidbody> ().velocity = new Vector3 (
            UnityEngine.Random.Range (-10f, 10f),
            UnityEngine.Random.Range (20f, 40f),
            UnityEngine.Random.Range (-10f, 10f));
        GetComponent<Rigidbody> ().AddTorque (new Vector3 (
            UnityEngine.Random.Range (-30f, 30f),
            UnityEngine.Random.Range (-30f, 30f),
            UnityEngine.Random.Range (-30f, 30f)), ForceMode.Impulse);

        yield return new WaitForSeconds (kickTravelDuration);
        GetComponent<BoxCollider> ().isTrigger = true;
        GetComponent<Rigidbody> ().useGravity = false;
        GetComponent<Rigidbody> ().isKinematic = true;
    }

    /// <summary>
    /// Uses the same launch as KickedUp, and hides the mesh once the body is kinematic again.
    /// </summary>
    protected IEnumerator KickedUpAndDisappear() {
        var kickTravelDuration = 1f;
        GetComponent<Rigidbody> ().isKinematic = false;
        GetComponent<Rigidbody> ().useGravity = true;
        GetComponent<BoxCollider> ().isTrigger = false;
        GetComponent<Rigidbody> ().velocity = new Vector3 (
            UnityEngine.Random.Range (-10f, 10f),
            UnityEngine.Random.Range (20f, 40f),
            UnityEngine.Random.Range (-10f, 10f));
        GetComponent<Rigidbody> ().AddTorque (new Vector3 (
            UnityEngine.Random.Range (-30f, 30f),
            UnityEngine.Random.Range (-30f, 30f),
            UnityEngine.Random.Range (-30f, 30f)), ForceMode.Impulse);

        yield return new WaitForSeconds (kickTravelDuration);
        GetComponent<BoxCollider> ().isTrigger = true;
        GetComponent<Rigidbody> ().useGravity = false;
        GetComponent<Rigidbody> ().isKinematic = true;
        MeshRenderer renderer = GetComponentInChildren<MeshRenderer>();
        renderer.enabled = false;
    }

	protected virtual void OnTriggerEnter (Collider other) {
        if (other.tag == "Teleport") {
			Stop ();
			// ContinueMoving is invoked by its name string, so renaming it breaks this call
			// without a compile error. After 0.5 seconds the state becomes FINISHED_MOVING.
			Invoke ("ContinueMoving", 0.5f); 
		}
    }

	private void ContinueMoving () {
		SetState (State.FINISHED_MOVING);
	}
}
