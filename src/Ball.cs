/*
 * Moves a ball by hand each frame instead of through physics: it raycasts ahead over its next
 * step, damages bricks, lets pickables take it, reports floor hits and otherwise bounces. After
 * bouncing, speed is kept between a minimum and the shared MaxSpeed, the upward part is capped,
 * and gravity is added. CalculateToLowestVector adds a pull toward another ball, altering the same
 * Direction that Update integrates. Tuning values are static, so they are shared by all balls.
 */
using UnityEngine;
using BallsNBricksFall;
using System;


public class Ball : MonoBehaviour {

    [SerializeField]
    public static float GravityMultiplier = 7f;
    [SerializeField]
    public static float MagnitudeMultiplier = 1.3f;
    [SerializeField]
    public static int Damage = 1;
    [SerializeField]
    public static float ContrateLimit = .5f;
    public static readonly float DefaultGravity = 4f;
    public static float Gravity = DefaultGravity;
    public static bool PickAllowed = true;
    public static float MaxSpeed;
    public static float MaxVerticalSpeed;
    public AudioSource Source;
    [SerializeField]
    private AudioClip hitBrick;
    [SerializeField]
    private AudioClip wall;

    public Action<Ball> HitFloor;

    public float HitSpeedReduction;
    private float MinMagnitude = 2f;
    private float timeToConsiderBeingStuck = 15f;

    public bool lastframehit;
    private int start = 3;

    private Vector2 baseDir = Vector2.zero;

    public Vector2 dir;
    private Vector2 baseOffsetDirection = Vector2.down * .1f;
    private Vector2 _toLowestVector;
    private Vector2 _relativeSpeed;
    private float timer;
    private bool _menuBall;

    public Vector2 Direction {
        get; set;
    }

    public bool MenuBall {
        get {
            return _menuBall;
        }
        set {
            _menuBall = value;
        }
    }

    void Update() {
        if (!GameManagerBehaviour.pause) {
            // The ray reaches 1.2 times this frame's travel, so a contact is seen slightly before
            // the ball would pass through it.
            RaycastHit2D hit2D = Physics2D.Raycast(transform.position, Direction.normalized, Direction.magnitude * Time.deltaTime * 1.2f, -257);

            if (hit2D) {
                if (hit2D.collider.CompareTag(Constants.HITABLE_TAG)) {
                    Cell brick = hit2D.collider.GetComponent<Cell>();
                    brick.BallHit(this, Ball.Damage);
                    GameManagerBehaviour.PlayOneShot(hitBrick);
                    // Bricks fall through to the bounce branch below as well, since only pickables
                    // skip it.
                    timer = 0;
                }
                if (hit2D.collider.CompareTag(Constants.FLOOR_TAG)) {
                    if (HitFloor != null) {
                        GameManagerBehaviour.PlayOneShot(wall);
                        HitFloor(this);
                    }
                    // Returning skips movement and gravity for this frame whether or not anyone
                    // handles the floor hit.
                    return;
                }
                if (hit2D.collider.CompareTag(Constants.PICKABLE_TAG)) {
                    if (Ball.PickAllowed) {
                        hit2D.collider.GetComponent<Pickable>().BallHit(this, Source);
                    }
                }
                else {
                    // Reflects only when moving into the surface, so a ball already leaving it is
                    // not turned back.
                    if (Vector3.Angle(Direction, hit2D.normal) > 90f) {
                        Direction = Vector3.Reflect(Direction, hit2D.normal);
                    }
                    if (MenuBall) {
                        if (baseDir == Vector2.zero) {
                            baseDir = Direction;
                            HitSpeedReduction = 1;
                        }
                        else {
                            // Keeps menu balls at their first bounce speed; base magnitude 5 with
                            // current 4 gives 1.25, bringing speed back to 5.
                            HitSpeedReduction = baseDir.magnitude / Direction.magnitude;
                        }
                    }
                    if (Direction.magnitude < MinMagnitude) {
                        Direction = Direction.normalized * MinMagnitude;
                    }
                    else {
                        Direction = Direction * HitSpeedReduction;
                    }
                    if (Direction.y > Ball.MaxVerticalSpeed) {
                        // Scales the whole vector so its upward part equals the cap, keeping the
                        // direction.
                        Direction = Direction * Ball.MaxVerticalSpeed / Direction.y;
                    }
                }

            }
            if (Direction.magnitude > MaxSpeed) Direction *= MaxSpeed / Direction.magnitude;
            transform.position += (Vector3)Direction * Time.deltaTime;
            Direction += Vector2.down * Gravity * Time.deltaTime;
            dir = Direction;
            // Timer counts time since the last brick hit and is reset on enable and disable.
            timer += Time.deltaTime;
        }
    }

    void OnEnable() {
        timer = 0;
    }

    void OnDisable() {
        timer = 0;
    }

    /// <summary>
    /// Steers this ball toward LowestBall unless a brick lies between them at over one unit apart.
    /// </summary>
    public void CalculateToLowestVector(Ball LowestBall) {
        _toLowestVector = LowestBall.transform.position - transform.position;
        _relativeSpeed = Direction - LowestBall.Direction;
        if (_toLowestVector.magnitude > 1) {
            RaycastHit2D hit2D = Physics2D.Raycast(transform.position, _toLowestVector.normalized, _toLowestVector.magnitude, -257);
            if (hit2D) {
                if (hit2D.collider.CompareTag(Constants.HITABLE_TAG)) return;
            }
        }
        if (_toLowestVector.magnitude >= .3f) {
            // Subtracting relative velocity aims at where the gap is heading; if that points
            // upward no pull is added.
            _toLowestVector -= _relativeSpeed;
            if (_toLowestVector.y > 0) return;
            // Dividing by the square root softens the pull with distance; a gap of (0, -4) and
            // multiplier 7 adds (0, -14) per second.
            Direction += _toLowestVector * Time.deltaTime * Ball.GravityMultiplier / Mathf.Sqrt(_toLowestVector.magnitude);
        }
    }

}
