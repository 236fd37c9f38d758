/*
 * Narrows trigger contacts to an exact vertical cylinder. Tagged rigidbodies that enter faster
 * than 0.2, and registered bullets, are tracked. Each frame their positions are tested against a
 * cylinder of exactRadius and exactHeight whose centre is centerY above this object. The first
 * match raises OnExactCollision.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class ExactCyllinderCollisionChecker : MonoBehaviour
{
	public List<GameObject> _bodies;
	public List<string> Tags = new List<string>();

    private Collider _capsule;

    private int waiter = 5;

	public float centerY = 0f;
	public float exactRadius = 0.2f;
	public float exactHeight = 1.4f;

	public delegate void ExactCollisionDelegate(GameObject go);
	event ExactCollisionDelegate onExactCollision;
	public event ExactCollisionDelegate OnExactCollision {
		add { onExactCollision += value; }
		remove { onExactCollision -= value; }
	}

    void Start()
    {
        // Replaces any list assigned in the inspector.
        _bodies = new List<GameObject>();
        _capsule = this.gameObject.GetComponent<SphereCollider>();
        if (_capsule == null)
            _capsule = this.gameObject.GetComponent<CapsuleCollider>();
    }

    void Update()
    {
        if (_bodies.Count > 0)
        {
            var pos = this.transform.position;

            for (int i = 0; i < _bodies.Count; i++ )
            {
                if(_bodies[i]==null)
                    continue;
                var bossPos = _bodies[i].transform.position;

                if (CheckCapsuleCollision(pos, bossPos) && Tags.Any(_bodies[i].CompareTag))
                {
                    if (_bodies[i].GetComponent<Bullet>() != null && !_bodies[i].GetComponent<Bullet>().enabled)
                        return;

                    if(onExactCollision!=null)
                        onExactCollision(_bodies[i]);
                    return;
                }
            }
        }
    }

    void FixedUpdate()
    {
        waiter--;
        // Runs first on the sixth physics step, then every eleventh. Each run removes one null
        // entry.
        if (waiter < 0)
        {
            _bodies.Remove(null);
            waiter = 10;
        }
    }

    private bool CheckCapsuleCollision(Vector3 checkerPos, Vector3 bodyPos)
    {
        // Horizontal test in XZ, then vertical test: with radius 0.2 and height 1.4, a body 0.1
        // away sideways and within 0.7 of the centre matches.
        if (Vector2.Distance(new Vector2(checkerPos.x, checkerPos.z), new Vector2(bodyPos.x, bodyPos.z)) < exactRadius)
        {

            if (Mathf.Abs(bodyPos.y - (checkerPos.y + centerY)) < exactHeight * 0.5f)
            {
                return true;
                
            }
        }
        return false;
    }

    void OnTriggerEnter(Collider col)
    {
        if (Tags.Any(col.CompareTag) && col.gameObject.GetComponent<Rigidbody>() != null)
        {
            if(col.gameObject.GetComponent<Rigidbody>().velocity.magnitude > .2f)
                _bodies.Add(col.gameObject);
            
        }
    }
    public void RegisterBullet(GameObject bullet)
    {
        // Added without the velocity filter; the tag is still checked in Update.
        _bodies.Add(bullet);
    }

    void OnTriggerExit(Collider col)
    {
        if (_bodies.Contains(col.gameObject))
        {
            // Removes every duplicate of the object.
            _bodies.RemoveAll(x => x == col.gameObject);
        }
    }
}
