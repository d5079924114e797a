/*
 * Walks a NavMeshAgent through a list of points, one at a time. OnStartMove queues the points and
 * sets the first destination, and LateUpdate sets the next one once this object's x and z match
 * the current target. The optional callback runs when the queue is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveTheCamera : MonoBehaviour
{
    private bool isMove = false;
    UnityEngine.AI.NavMeshAgent navMeshAgent;
    private Queue<Vector3> queue;
    Vector3 targetPos;

    public System.Action moveEndAction;
    // Start is called before the first frame update
    void Start()
    {
        queue = new Queue<Vector3>();
    }

    public void ClearQueue()
    {
        queue.Clear();
        isMove = false;
    }

    public void OnStartMove(Vector3[] v3s, UnityEngine.AI.NavMeshAgent navMeshAgent, System.Action moveEndAction = null)
    {
        this.moveEndAction = moveEndAction;
        // A new queue replaces any points left over from a previous run.
        queue = new Queue<Vector3>();
        this.navMeshAgent = navMeshAgent;
        isMove = true;
        for (int i = 0; i < v3s.Length; i++)
        {
            queue.Enqueue(v3s[i]);
        }
        StartMove();
    }

    private void LateUpdate()
    {
        if (isMove)
        {
            // Arrival compares x and z rounded to four decimals and ignores height. For example,
            // 2.00004 and 2.0 both round to 2.0, so they count as arrived.
            if (Math.Round(transform.position.x, 4) == Math.Round(targetPos.x, 4))
            {
                if (Math.Round(transform.position.z, 4) == Math.Round(targetPos.z, 4))
                {
                    StartMove();
                }
            }
        }
    }

    private void StartMove()
    {
        // This branch also runs at once when OnStartMove gets an empty array, so the callback
        // fires immediately.
        if (queue.Count == 0)
        {
            moveEndAction?.Invoke();
            isMove = false;
            return;
        }
        Vector3 target = queue.Dequeue();
        navMeshAgent.destination = target;
        targetPos = target;
    }
}
