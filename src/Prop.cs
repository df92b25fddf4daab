/*
 * Moves the prop by the average of the offsets queued in Forces, which Character.ApplyMove fills
 * each physics step. The list is cleared after each move, so each offset is applied only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class Prop : MonoBehaviour
{
    public Collider Collider;
    public float CarryWeight;
    [SerializeField] Rigidbody _rigidBody;
    public bool IsHamburger = false;

    [HideInInspector]
    public List<Vector3> Forces = new List<Vector3>();

    #region Methods
    // Get the rigidbody from this prop.
    void Awake()
    #region Awake
    {
        _rigidBody = GetComponent<Rigidbody>();
    }
    #endregion

    void FixedUpdate()
    {
        if (Forces.Count == 0)
            return;

        Vector3 averageForce = Vector3.zero;

        foreach (Vector3 force in Forces)
        {

            averageForce += force;
        }

        // Averaging rather than summing means two carriers pulling in opposite directions can
        // cancel out.
        averageForce /= Forces.Count;

        _rigidBody.MovePosition(transform.position + averageForce);

        Forces.Clear();
    }

    #endregion
}
