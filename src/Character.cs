using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives one player's body from joystick axes whose names end in Identifier. FixedUpdate does
/// nothing while CanMove is false, and that includes pulling carried props.
/// </summary>
public class Character : MonoBehaviour
{
    #region Header - Character
    [Header("Character")]
    [SerializeField] public int Identifier;
    #endregion
    #region Header - References
    [Header("References")]
    [SerializeField] GameObject _leftHandVisual;           // Mesh of other character'shand.
    [SerializeField] GameObject _rightHandVisual;           // Mesh of other character'shand.
    [SerializeField] Transform _leftHandSocket;       // Where the other character'shand will attach to.
    [SerializeField] Transform _rightHandSocket;       // Where the other character'shand will attach to.
    /// <summary>
    /// Instantiated once per hand. Each copy takes one visual and follows one socket.
    /// </summary>
    [SerializeField] Hand _handPrefab;  // The physical representation of the other character'shand.
    #endregion

    Rigidbody _rigidBody;
    float _currentTorque;
    Hand _leftHand, _rightHand;
    protected Vector3 _targetForward;
    protected Vector3 _input;

    #region Header - Character - Movement
    [Header("Movement")]
    //Input speed multiplier to movement for this character.
    [SerializeField] protected float _inputModifier = 0.1f;
    [SerializeField] float _maxVelocity = 5f; //Character can never go faster than this.
    #endregion
    #region Header - Character - Keep Upright Torque
    [Header("Keep Upright Torque")]
    //If the character is moving, torque will be applied in the transform.up to keep the character upright.
    [SerializeField] float _uprightTorqueWhileMoving = 15f;
    //If the character is NOT moving, torque will be applied in the transform.up to keep the character upright.
    [SerializeField] float _uprightTorqueWhileStandingStill = 400f;
    [SerializeField] float _timeTillUpright = 3f; //The time it takes until the character's full upright torque is reached, in seconds.
    #endregion
    #region Header - Character - Carrying
    [Header("Carrying")]
    //Objects carry weigh is reduced by this when carrying an object with both hands
    [SerializeField] float _doubleHandWeightAdjustment = 0.65f;
    //Objects carry weigh is reduced by this when carrying more than one object
    [SerializeField] float _doubleObjectWeightAdjustment = 0.75f;
    [SerializeField] float _maxRangeFromObjects = 1.5f;
    #endregion


    // Other Variables
    public bool CanMove = true;
    public bool CanGrab = true;

    #region Variables - Core
    // This is the main Awake function.
    protected virtual void Awake()
    #region Awake
    { _rigidBody = GetComponent<Rigidbody>(); }

    #endregion

    // This function spawned the left and right hands.
    public void SpawnHands()
    #region SpawnHands
    {
        // Hands are spawned only once. Later calls, such as from Init, keep the existing pair.
        if (_leftHand != null || _rightHand != null) { return; }

        // Snapping puts the new hand at its socket right away, so it does not travel there from
        // the prefab's position.
        _leftHand = Instantiate(_handPrefab);                     // Spawn the left hand physical prefab.
        _leftHand.SetTargetSocket(_leftHandSocket, true);                          // Set the left hand socket.
        _leftHand.SocketHandVisual(_leftHandVisual);                               // Set the left hand visual.
        // The hand reads CanGrab, Identifier and its grip axis through this reference on every
        // Update.
        _leftHand.character = this;                                   // Set the character of left.
        _leftHand.IsRightHand = false;                                        // Set the hand as left.

        _rightHand = Instantiate(_handPrefab);                  // Spawn the right hand physical prefab.
        _rightHand.SetTargetSocket(_rightHandSocket, true);                    // Set the right hand socket.
        _rightHand.SocketHandVisual(_rightHandVisual);
        _rightHand.character = this;                                   // Set the character of right.
        _rightHand.IsRightHand = true;                                        // Set the hand as right.

    }
    #endregion

    // This function hides the left and right hands.
    public void HideHands()
    #region HideHands
    {
        // This only deactivates the hands. The references stay set, so SpawnHands will not create
        // new ones.
        _leftHand.gameObject.SetActive(false);        // Hide the left hand physical prefab.
        _rightHand.gameObject.SetActive(false);        // Hide the right hand physical prefab.
    }
    #endregion

    /// <summary>
    /// Turns physics, movement and grabbing back on. Hands are created on the first call only.
    /// </summary>
    public void Init()
    #region Init
    {
        _rigidBody.isKinematic = false;
        CanMove = true;
        CanGrab = true;
        SpawnHands();

    }
    #endregion
    #endregion

    #region FixedUpdate
    // Update every physics calculation.
    void FixedUpdate()
    #region FixedUpdate
    {
        // If the character is not free to move...
        if (!CanMove)
            #region
        {
            // Cancel this function.
            return;
        }
        #endregion

        // Clamp the Y of the Rigidbody for this character.
        ClampY();

        // Get the input from the joysticks.
        ApplyInput();

        // Calculate the Torque needed to get back to the Rotation Target.
        RotateToTarget();

        // Move the character relative to their Target Forward direction
        ApplyMove();

        // Apply Torque that corrects the characters Y Axis upright position.
        ApplyTorque();
    }
    #endregion

    // Move the character's rigidbody position to make their Transform.position.y position sit at 0 on the Y Axis.
    void ClampY()
    #region ClampY
    {
        // Get the position of the Rigidbody.
        Vector3 position = _rigidBody.position;

        // If the height is less than 0...
        if (position.y < 0)
            #region
        {
            // Move the rigidbody to match the height.
            _rigidBody.MovePosition(new Vector3(position.x, 0, position.z));
        }
        #endregion
    }
    #endregion

    // virtual Set the input for the character.
    protected virtual void ApplyInput()
    #region ApplyInput
    {
        // Get the input axis values scaled by the input modifier.
        // Axis names carry the Identifier, for example Horizontal1 and Vertical1 for player 1.
        // Horizontal goes to x and Vertical to z, each scaled by _inputModifier.
        float throttle = Input.GetAxis("Horizontal" + Identifier) * _inputModifier;
        // The combined vector is capped at _inputModifier. With the default of 0.1, a full
        // diagonal gives (0.1, 0, 0.1), length 0.141, which is scaled back to 0.1 so diagonals are
        // not faster. A centred stick leaves _targetForward unchanged, so the body keeps turning
        // toward the last direction held.
        float rudder = Input.GetAxis("Vertical" + Identifier) * _inputModifier;

        // Set the input to a new vector forward of throttle and rudder.
        _input = new Vector3(throttle, 0, rudder);

        // If the input vector is greater than the input modifier...
        if (_input.magnitude > _inputModifier)
            #region
        {
            // Normalize the input vector and scale it by the input modifier.
            _input = _input.normalized * _inputModifier;
        }
        #endregion

        // If the input vector is not zero...
        if (_input.magnitude != 0)
            #region
        {
            // Set the target forward as the input vector normalized.
            _targetForward = _input.normalized;
        }
        #endregion
    }
    #endregion

    // Rotate the character to match the Target Forward position.
    void RotateToTarget()
    #region RotateToTarget
    {
        // Get the Character's current forward.
        Vector3 forward = transform.forward;

        // Clamp the forward Y position to 0.
        forward.y = 0;

        // Calculate the angle from the current forward to the target forward.
        float angle = Vector3.Angle(forward, _targetForward);

        // Calculate the cross product from the current forward to the target forward.
        Vector3 cross = Vector3.Cross(forward, _targetForward);

        // Add the torque force to the character for rotation to the target forward.
        _rigidBody.AddTorque(cross * angle * 0.1f);
    }
    #endregion

    // Move the character with the movement force.
    void ApplyMove()
        #region MoveCharacter
    {
        // Get the move direction from the forward of the Target.
        Vector3 moveDirection = _targetForward;

        // Clamp the Y for the move direction.
        moveDirection.y = 0;

        // Set the force position a little off the ground.
        Vector3 characterPosition = transform.position;
        // The force acts at height 0.1 instead of at the centre of mass, so it also turns the body
        // unless the two points coincide.
        characterPosition.y = 0.1f;
        // Push strength follows stick deflection, from 0 up to _inputModifier.
        float moveForce = _input.magnitude;

        // Carried weight divides the push. A single prop with CarryWeight 2 halves it.
        if (_leftHand.GrabbedProp != null || _rightHand.GrabbedProp != null)
        {
            #region Handle Weight
            float carriedWeight = 0;

            if (_leftHand.GrabbedProp != null) { carriedWeight += _leftHand.GrabbedProp.CarryWeight; }

            if (_rightHand.GrabbedProp != null)
            {
                // The same prop held in both hands counts once, scaled by
                // _doubleHandWeightAdjustment. Weight 2 becomes 1.3.
                if (_rightHand.GrabbedProp != _leftHand.GrabbedProp)
                {
                    carriedWeight += _rightHand.GrabbedProp.CarryWeight;
                    if (_leftHand.GrabbedProp != null)
                    { carriedWeight *= _doubleObjectWeightAdjustment; }
                }
                else { carriedWeight *= _doubleHandWeightAdjustment; }
            }

            // Divide the move force by the carried weight.
            moveForce /= carriedWeight;
            #endregion


        }
        // Add a force to the character that acts on the specified position. (Position should be at bottom of the character, roughly at the feet)
        _rigidBody.AddForceAtPosition(moveDirection * moveForce, characterPosition);

        // If the character's velocity is greater than its max velocity
        if (_rigidBody.velocity.magnitude > _maxVelocity)
            #region
        {
            // Normalize and scale the velocity.
            _rigidBody.velocity = _rigidBody.velocity.normalized * _maxVelocity;
        }
        #endregion

        // This is just to add move force to objects the player is grabbing.
        #region Moving Grabbed Props    
        List<Prop> grabbedProps = new List<Prop>();

        // A prop held by both hands is listed once, so it is not pulled twice in one step.
        grabbedProps.Add(_leftHand.GrabbedProp);
        if (!grabbedProps.Contains(_rightHand.GrabbedProp))
            grabbedProps.Add(_rightHand.GrabbedProp);

        if (grabbedProps.Count == 0)
            return;

        // Check whether all items are null
        bool allAreNull = true;

        // Stops here when neither hand holds a prop.
        foreach (Prop grabbedProp in grabbedProps)
        {
            if (grabbedProp != null)
            {
                allAreNull = false;
                break;
            }
        }

        if (allAreNull)
            return;

        foreach (Prop grabbedProp in grabbedProps)
        {
            if (grabbedProp == null)
                continue;

            // Both positions are flattened to y = 0, so the pull is horizontal only and never
            // lifts or presses the prop.
            Vector3 playerPos = new Vector3(transform.position.x, 0, transform.position.z);
            Vector3 propPos = new Vector3(grabbedProp.transform.position.x, 0, grabbedProp.transform.position.z);

            Vector3 direction = playerPos - propPos;
            Vector3 directionNormalized = direction.normalized;

            // The pull distance per step is the character's speed times the step length. At 5
            // units/s with 0.02 s steps, the prop moves 0.1 toward the character. A character at
            // rest pulls nothing.
            Vector3 pullForce = directionNormalized * _rigidBody.velocity.magnitude * Time.fixedDeltaTime;

            // The pull is queued here, not applied. The prop averages every queued entry in its
            // own FixedUpdate, so pulls from both characters on one prop are combined.
            grabbedProp.Forces.Add(pullForce);
        }
        #endregion
    }
    #endregion

    // Apply torque for 2 states, moving, and not moving. Scaled by time. Meaning the longer 
    // you stay still, the higher the torque. The quicker you move, the less torque applied (so its easier to spin)
    void ApplyTorque()
        #region ApplyTorque
    {
        // Above 1 unit/s the torque drops straight to the moving value, which makes the body
        // easier to spin.
        if (_rigidBody.velocity.magnitude > 1)
        {
            _currentTorque = _uprightTorqueWhileMoving;
        }
        else
        {
            // While standing still, the torque closes a fixed fraction of the remaining gap each
            // step, so it approaches the still value without reaching it exactly. With 0.02 s
            // steps and _timeTillUpright at 3, that fraction is about 0.67%. After 3 s the torque
            // has covered about 63% of the gap.
            _currentTorque = Mathf.Lerp(_currentTorque, _uprightTorqueWhileStandingStill, Time.deltaTime * (1 / _timeTillUpright));
        }


        // The rotation's x, y and z are the tilt axis times sin(half the tilt angle). The torque
        // therefore points back toward upright and grows with tilt: a 90° lean gives 0.71 of
        // _currentTorque. The axis never has a world-y part, so this does not fight the turning
        // torque.
        Quaternion q = Quaternion.FromToRotation(transform.up, Vector3.up);
        _rigidBody.AddTorque(new Vector3(q.x, q.y, q.z) * _currentTorque);
    }
    #endregion
    #endregion
}
