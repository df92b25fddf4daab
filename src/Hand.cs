using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Follows a socket on its character and snaps onto the nearest grabbable prop's surface. It holds
/// the prop while the grip axis, for example GrabL1 or GrabR1, stays above 0.5.
/// </summary>
public class Hand : MonoBehaviour
{
    #region Header - Socket
    [SerializeField] Transform _targetSocket;
    #endregion
    #region Header - Physics
    [Header("Physics")]
    [SerializeField] float _maxVelocity = 14f;
    #endregion
    #region Header - Grabbing
    [Header("Grabbing")]
    [SerializeField] float _maxDistanceToGrab = 0.5f;
    /// <summary>
    /// This is larger than _maxDistanceToGrab, so a selected prop stays selected until the socket
    /// is this far from its surface.
    /// </summary>
    [SerializeField] float _maxDistanceFromClosestProp = 1f;
    #endregion

    Rigidbody _rigidBody;
    List<Prop> _allProps;
    Prop _propInRange, _grabbedProp;      // The selected prop and the prop that is grabbed.
    public Prop GrabbedProp { get { return _grabbedProp; } }

    // References
    public Character character;       // The other character's body.

    public bool IsRightHand;

    #region Variables
    // Get the physics rigidbody.
    void Awake()
    #region Awake
    { _rigidBody = GetComponent<Rigidbody>(); }
    #endregion

    // Get the all props that can be grabbed.
    void Start()
    #region Start
    {
        _allProps = ScoreTracker.Instance.Props;


    }
    #endregion

    // Set the socket this hand follows, optionally snapping to it.
    public void SetTargetSocket(Transform target, bool snapToInstant)
    #region SetTargetSocket
    {
        _targetSocket = target;

        if (snapToInstant)
            #region
        {
            transform.position = _targetSocket.position;
        }
        #endregion
    }
    #endregion
    // Attach the hand visual to this hand.
    public void SocketHandVisual(GameObject handVisual)
    #region SocketHandVisual
    {
        handVisual.transform.SetParent(transform);
        handVisual.transform.localPosition = Vector3.zero;
        handVisual.transform.localRotation = Quaternion.identity;
    }
    #endregion
    #endregion

    #region Update
    // Called every framerate
    void Update()
    #region Update
    {
        // If the character is not holding anything...
        if (_grabbedProp == null)
            #region Update - Ungrabbed
        { UpdateUngrabbed(); }
        #endregion

        // Otherwise...
        else
            #region Update - Grabbed
        { UpdateGrabbed(); }
        #endregion
    }
    #endregion

    // Inside if character is not holding anything...
    void UpdateUngrabbed()
    #region UpdateUngrabbed
    {
        // With grabbing off, the selection is cleared and nothing can be grabbed.
        if (!character.CanGrab)
        {
            _propInRange = null;
            return;
        }
        #region Prop in Range
        SetPropInRange();
        #endregion

        // If nothing is in range...
        if (_propInRange == null)
            #region Nothing in Range
        {
            // Rotate to the target socket's forward.
            transform.forward = _targetSocket.forward;
        }
        #endregion

        // Otherwise...
        else
            #region Something in Range
        {
            // Get the closest point from the prop's collider to the target.
            Vector3 closestPoint = _propInRange.Collider.ClosestPoint(_targetSocket.position);
            // The hand is placed directly on the prop surface nearest the socket. FixedUpdate
            // stops pulling it toward the socket while a prop is selected.
            transform.position = closestPoint;
        }
        #endregion

        // If the prop is not null and the trigger is being held...
        if (_propInRange != null && GetGrip() > 0.5f)
            #region Grasp Prop
        {
            // Grab the prop.
            GrabObject(_propInRange);
        }
        #endregion
    }
    #endregion

    // Inside of update when nothing is being held, check for props that are in range.
    void SetPropInRange()
    #region SetPropInRange
    {


        if (_propInRange == null)
        #region No Prop Selected
        {
            // Get the list of all props that can be dragged, ordered by distance to the hand socket.
            List<Prop> filteredProps = _allProps
                .Where(x => x.GetComponent<TrackObject>().canDrag).ToList();

            // Props are sorted by pivot distance, so only the prop whose pivot is nearest the
            // socket is tested against grab range.
            List<Prop> orderedProps = filteredProps.OrderBy(n => (n.transform.position - _targetSocket.position).sqrMagnitude).ToList();

            // Select the first item, which will be the closest prop.
            if (orderedProps.Count > 0)
            {
                Prop closestProp = orderedProps[0];
                Vector3 closestPoint = closestProp.Collider.ClosestPoint(_targetSocket.position);

                // If the vector between the closest point on the collider and the target is
                //  roughly close and in range to the closest point on the object's collider,
                //  select this item.

                float maxGrabRange = closestProp.IsHamburger ? _maxDistanceToGrab * 2 : _maxDistanceToGrab;

                // Range is measured to the collider surface. Hamburgers allow double: 1.0 instead
                // of 0.5.
                if ((closestPoint - _targetSocket.position).magnitude <= maxGrabRange)
                {
                    _propInRange = closestProp;
                }
            }
        }
        #endregion
        else
        #region Selected Prop Out of Range
        {
            // If a prop is selected, get its closest point from the hand socket.
            Vector3 closestPoint = _propInRange.Collider.ClosestPoint(_targetSocket.position);

            // If the closest point and the hand socket's magnitude is not close...
            if ((closestPoint - _targetSocket.position).magnitude >= _maxDistanceFromClosestProp)
                #region
            {
                // Clear the selected prop.
                _propInRange = null;
            }
            #endregion
        }
        #endregion
    }
    #endregion

    // Update every physics calculation.
    void FixedUpdate()
    #region FixedUpdate
    {
        // If no prop is in range and not holding anything...
        if (_propInRange == null && _grabbedProp == null)
            #region
        {
            // Move towards the target socket at the max velocity scaled to Delta Time.
            Vector3 position = Vector3.MoveTowards(transform.position, _targetSocket.position, _maxVelocity * Time.fixedDeltaTime);
            // MovePosition caps travel at _maxVelocity per second, so 14 × 0.02 = 0.28 per step.
            _rigidBody.MovePosition(position);
        }
        #endregion
    }
    #endregion

    // Inside of update if holding a prop...
    void UpdateGrabbed()
    #region UpdateGrabbed
    {
        // A prop removed from ScoreTracker's list is let go at once.
        if (!ScoreTracker.Instance.Props.Contains(_grabbedProp)) { ReleaseProp(); return; }

        // Get the closest point from the prop's collider to the target.
        Vector3 position = _grabbedProp.Collider.ClosestPoint(_targetSocket.position);
        // Grabbing needs grip above 0.5 and release needs it below 0.5, so a value of exactly 0.5
        // keeps the current state.
        transform.position = position;

        // Release the object when the trigger is released by the user.
        if (GetGrip() < 0.5f)
            #region Release Prop
        {
            // Release the prop
            ReleaseProp();
        }
        #endregion
    }
    #endregion

    // Common grab action.
    void GrabObject(Prop prop)
    #region GrabObject
    {
        // Identifier 1 plays one grab sound, and any other identifier plays the other.
        if (character.Identifier == 1)
        {
            BGMManager.Instance.SFX_Grab_Ron.Play();
        }
        else
        {
            BGMManager.Instance.SFX_Grab_King.Play();
        }

        _grabbedProp = _propInRange;        // Set the grabbed prop as the prop in range.
        _propInRange = null;                    // Clear the prop in range.

        // World position is kept. Kinematic stops physics from moving the hand away from the prop
        // while it rides along.
        transform.SetParent(_grabbedProp.transform, true);      // Parent the hand to the grabbed prop.
        _rigidBody.isKinematic = true;
    }
    #endregion

    /// <summary>
    /// Public so other scripts can force a drop. The hand goes back to physics, and FixedUpdate
    /// pulls it to its socket.
    /// </summary>
    public void ReleaseProp()
    {
        BGMManager.Instance.SFX_Release.Play();

        _grabbedProp = null;            // Clear the grabbed prop.
        transform.SetParent(null);      // Unparent the hand.
        _rigidBody.isKinematic = false;
    }
    #endregion

    #region Additional Methods
    // This method gets the current grabbing axis.
    float GetGrip()
    #region GetGrip
    { return Input.GetAxis((IsRightHand == true ? "GrabR" : "GrabL") + character.Identifier); }
    #endregion
    #endregion
}
