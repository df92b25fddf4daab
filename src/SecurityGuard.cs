/*
 * Moves a Character without player control along serialized waypoints, opening doors ahead of it
 * and closing doors it has passed. Awake places it on the first waypoint facing the second, so at
 * least two waypoints are needed. ApplyInput then steers toward the current waypoint, and Update
 * checks every Door found at Awake on each frame.
 */
using System;
using UnityEngine;

public class SecurityGuard : Character
{
    public Action OnEndReached;
    [SerializeField] private Transform[] _wayPoints; 
    private int _currentWaypoint;
    private Door[] _doors;
    private bool _hasOpenedDoors;
    private bool _hasClosedDoors;

    protected override void Awake()
    {
        base.Awake();
        Init();
        CanGrab = false;
        CanMove = false;
        
        _doors = FindObjectsOfType<Door>();
        transform.position = _wayPoints[0].position;
        transform.forward = (_wayPoints[1].position - _wayPoints[0].position).normalized;
    }

    protected override void ApplyInput()
    {
        if(_currentWaypoint >= _wayPoints.Length)
            return;
        
        var target = _wayPoints[_currentWaypoint];
        // Coming within 1 unit counts as reaching a waypoint. OnEndReached is invoked when the
        // index steps past the last waypoint, and after that ApplyInput returns early.
        if (Vector3.Distance(target.position, transform.position) < 1f)
        {
            _currentWaypoint++;
            if (_currentWaypoint >= _wayPoints.Length && OnEndReached != null)
            {
                OnEndReached.Invoke();
            }
        }
        
        var dir = (target.position - transform.position).normalized;
        _input = dir * _inputModifier;
        _targetForward = dir;
    }

    void Update()
    {
        foreach (Door door in _doors)
        {
            float dist = Vector3.Distance(door.transform.position, transform.position);
            // The dot is the cosine between the guard's facing and the direction to the door:
            // above zero the door is ahead, below zero it is behind.
            float dot = Vector3.Dot(transform.forward, (door.transform.position - transform.position).normalized);
            if (!door.IsOpen)
            {
                if (dist < 3.5f && dot > 0f)
                {
                    door.Open();
                }
            }
            else
            {
                // Closes a door within 3.5 units only once the guard has passed it (negative dot)
                // and moved more than 0.8 units away.
                if (dist > 0.8f && dist < 3.5f && dot < 0f)
                {
                    door.Close();
                }
            }
                
        }
    }
}
