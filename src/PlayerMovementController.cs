/*
 * Drives the player each frame: reads input for running, jumping, weapon switching and attacks,
 * feeds the active animator, and keeps the camera clamped inside a bounds collider with a
 * following background. Three animator and sprite pairs (default, sword, bow) stand for the weapon
 * forms, and most methods act only on whichever animator is active and enabled. A knockback timer,
 * set by MakePlayerKnockback, replaces normal control with a push away from the facing direction
 * until it runs out. Other scripts reach it through the static instance.
 */
using System.Collections;
using UnityEngine;

public class PlayerMovementController : MonoBehaviour {
    public static PlayerMovementController instance;
    public GameObject swordHitbox;
    public GameObject arrow;
    public Animator defaultAnim;
    public Animator swordAnim;
    public Animator bowAnim;
    public SpriteRenderer defaultSprite;
    public SpriteRenderer swordSprite;
    public SpriteRenderer bowSprite;
    public Transform backgrounds;
    public Transform projectileSpawnPoint;
    public Collider2D screenBounds;
    /// <summary>
    /// Counts down in seconds while knockback is active; Update takes the normal control path only
    /// when it is zero or below.
    /// </summary>
    public float knockbackTimer;
    public float knockbackTime;
    public float knockbackPower;
    public float movementSpeed;
    public float jumpSpeed;
    public LayerMask groundLayer;
    public float groundCheckDistance = 0.2f;
    public bool isGrounded;
    public bool isAttacking;
    public Rigidbody2D rb;
    private GameObject cam;
    /// <summary>
    /// Set to true by a jump from the ground and cleared by a jump in the air, allowing one extra
    /// jump.
    /// </summary>
    private bool doubleJump;
    private float halfScreenWidth;
    private float halfScreenHeight;
    private bool isFacingRight;
    private bool isFalling;
    /// <summary>
    /// Camera position after the last camera update, used to move the backgrounds by the same
    /// delta.
    /// </summary>
    private Vector2 lastPosition;

    private void Awake() {
        instance = this;
        swordHitbox.SetActive(false);
    }

    private void Start() {
        rb = GetComponent<Rigidbody2D>();
        cam = GameObject.FindGameObjectWithTag("MainCamera");
        // For an orthographic camera the size is half the view height; with size 5 and aspect 16:9
        // the half width is about 8.89.
        halfScreenHeight = Camera.main.orthographicSize;
        halfScreenWidth = halfScreenHeight * Camera.main.aspect;
        lastPosition = cam.transform.position;
    }

    private void Update() {
        // Health lives on GameManager; at zero or below the player ignores all input and
        // knockback.
        if (GameManager.instance.currentHealth <= 0) {
            return;
        }

        if (knockbackTimer <= 0) {
            CheckGrounded();
            SpriteChangeOnInput();
            MoveX();
            PlayerRotation();
            SetAnimationParameters();
            JumpController();
            InputController();
            SpriteColorController();
        }
        else {
            SetAnimationParameters();
            CameraController();
            knockbackTimer -= Time.deltaTime;
            // Pushes opposite to the facing direction: facing right gives an x velocity of
            // -knockbackPower, while vertical velocity is kept.
            rb.linearVelocity = isFacingRight ? new Vector2(-knockbackPower, rb.linearVelocity.y) : new Vector2(knockbackPower, rb.linearVelocity.y);
        }
    }

    /// <summary>
    /// Runs after all Update calls, so the camera follows the position reached this frame; during
    /// knockback it is also moved in Update.
    /// </summary>
    private void LateUpdate() {
        CameraController();
    }

    private void MoveX() {
        float input = Input.GetAxis("Horizontal");
        rb.linearVelocity = new Vector2(input * movementSpeed, rb.linearVelocity.y);
    }

    /// <summary>
    /// Facing follows the velocity sign; at exactly zero the previous facing and scale are kept.
    /// </summary>
    private void PlayerRotation() {
        float velocityX = rb.linearVelocityX;
        if (velocityX > 0) {
            rb.transform.localScale = new Vector3(1, 1, 1);
            isFacingRight = true;
        }
        else if (velocityX < 0) {
            rb.transform.localScale = new Vector3(-1, 1, 1);
            isFacingRight = false;
        }
    }

    private void JumpController() {
        if (Input.GetButtonDown("Jump")) {
            if (isGrounded || doubleJump) {
                // From the ground this stores true and grants one air jump; the air jump stores
                // false, so a third press does nothing until grounded again.
                doubleJump = isGrounded;
                rb.linearVelocity = new Vector2(rb.linearVelocity.x, jumpSpeed);
                isGrounded = false;
            }
        }
    }

    private void InputController() {
        if (Input.GetMouseButtonDown(0)) {
            // Sword and bow checks are independent, but only the active animator passes
            // isActiveAndEnabled, and isAttacking blocks a new attack until the current one clears
            // it.
            if (swordAnim.isActiveAndEnabled && !isAttacking) {
                swordAnim.SetTrigger("light_attack");
            }
            if (bowAnim.isActiveAndEnabled && !isAttacking) {
                bowAnim.SetTrigger("light_attack");
                StartCoroutine(BowFire());
            }
        }
    }

    /// <summary>
    /// Holds isAttacking for 0.44 seconds before spawning the arrow at the spawn point, flipped and
    /// launched at 15 units per second toward the facing side.
    /// </summary>
    private IEnumerator BowFire() {
        isAttacking = true;
        yield return new WaitForSeconds(0.44f);
        SoundManager.instance.PlaySoundWithRandomPitch(7);
        GameObject firedArrow = Instantiate(arrow, projectileSpawnPoint.position, Quaternion.identity);
        int facingDirection = isFacingRight ? 1 : -1;
        firedArrow.transform.localScale = new Vector3(facingDirection, 1, 1);
        firedArrow.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(facingDirection * 15f, 0f);
        isAttacking = false;
    }

    /// <summary>
    /// Starts knockback and halves the alpha of the active sprite; SpriteColorController restores
    /// it to 1 on the first normal frame after the timer runs out.
    /// </summary>
    public void MakePlayerKnockback() {
        knockbackTimer = knockbackTime;
        if (defaultAnim.isActiveAndEnabled) {
            defaultSprite.color = new Color(defaultSprite.color.r, defaultSprite.color.g, defaultSprite.color.b, 0.5f);
        }
        else if (swordAnim.isActiveAndEnabled) {
            swordSprite.color = new Color(swordSprite.color.r, swordSprite.color.g, swordSprite.color.b, 0.5f);
        }
        else if (bowAnim.isActiveAndEnabled) {
            bowSprite.color = new Color(bowSprite.color.r, bowSprite.color.g, bowSprite.color.b, 0.5f);
        }
        rb.linearVelocity = new Vector2(0, rb.linearVelocity.y);
    }

    /// <summary>
    /// Activates exactly one of the three animator objects; an unrecognised name changes nothing.
    /// </summary>
    public void SpriteChange(string spriteName) {
        switch (spriteName) {
            case "default":
                defaultAnim.gameObject.SetActive(true);
                swordAnim.gameObject.SetActive(false);
                bowAnim.gameObject.SetActive(false);
                break;
            case "sword":
                defaultAnim.gameObject.SetActive(false);
                swordAnim.gameObject.SetActive(true);
                bowAnim.gameObject.SetActive(false);
                break;
            case "bow":
                defaultAnim.gameObject.SetActive(false);
                swordAnim.gameObject.SetActive(false);
                bowAnim.gameObject.SetActive(true);
                break;
        }
    }

    private void SpriteChangeOnInput() {
        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            SpriteChange("default");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2)) {
            SpriteChange("sword");
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3)) {
            SpriteChange("bow");
        }
    }

    private void SpriteColorController() {
        if (defaultAnim.isActiveAndEnabled) {
            defaultSprite.color = new Color(defaultSprite.color.r, defaultSprite.color.g, defaultSprite.color.b, 1f);
        }
        else if (swordAnim.isActiveAndEnabled) {
            swordSprite.color = new Color(swordSprite.color.r, swordSprite.color.g, swordSprite.color.b, 1f);
        }
        else if (bowAnim.isActiveAndEnabled) {
            bowSprite.color = new Color(bowSprite.color.r, bowSprite.color.g, bowSprite.color.b, 1f);
        }
    }

    private void SetAnimationParameters() {
        if (defaultAnim.isActiveAndEnabled) {
            defaultAnim.SetBool("isGrounded", isGrounded);
            defaultAnim.SetFloat("movementSpeed", Mathf.Abs(rb.linearVelocity.x));
            isFalling = rb.linearVelocity.y < -0.1f;
            defaultAnim.SetBool("isFalling", isFalling);
        }
        else if (swordAnim.isActiveAndEnabled) {
            swordAnim.SetBool("isGrounded", isGrounded);
            swordAnim.SetFloat("movementSpeed", Mathf.Abs(rb.linearVelocity.x));
            isFalling = rb.linearVelocity.y < -0.1f;
            swordAnim.SetBool("isFalling", isFalling);
        }
        else if (bowAnim.isActiveAndEnabled) {
            bowAnim.SetBool("isGrounded", isGrounded);
            bowAnim.SetFloat("movementSpeed", Mathf.Abs(rb.linearVelocity.x));
            isFalling = rb.linearVelocity.y < -0.1f;
            bowAnim.SetBool("isFalling", isFalling);
        }
    }

    private void CheckGrounded() {
        // Grounded when a ray from the player's pivot hits groundLayer within groundCheckDistance
        // below it.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, groundCheckDistance, groundLayer);
        isGrounded = hit.collider != null;
    }

    private void CameraController() {
        if (!screenBounds) {
            return;
        }

        // Each axis is clamped so the view edge stays inside the bounds: with bounds x from 0 to
        // 40 and half width 8.89, the camera x stays between 8.89 and 31.11.
        cam.transform.position = new Vector3(
            Mathf.Clamp(transform.position.x, screenBounds.bounds.min.x + halfScreenWidth, screenBounds.bounds.max.x - halfScreenWidth),
            Mathf.Clamp(transform.position.y, screenBounds.bounds.min.y + halfScreenHeight, screenBounds.bounds.max.y - halfScreenHeight),
            cam.transform.position.z
        );

        if (backgrounds) {
            // Backgrounds move by the full camera delta, so they stay fixed relative to the view.
            Vector2 camMoveVector = new Vector2(cam.transform.position.x - lastPosition.x, cam.transform.position.y - lastPosition.y);
            backgrounds.position += new Vector3(camMoveVector.x, camMoveVector.y, 0);
        }

        lastPosition = cam.transform.position;
    }
}
