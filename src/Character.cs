/*
 * Abstract base for creatures. It holds shared animation, movement and combat fields and makes
 * subclasses implement Attack, TakeDamage, Down and Dead.
 */
using UnityEngine;

public abstract class Character : MonoBehaviour
{
    public Animator animator;
    protected bool isMoving;
    protected bool isSitting;
    protected Vector2 moveDirection;
    public string charName;
    public int attack;
    public int defense;
    public int life;

    void Awake()
    {
    }
    public abstract void Attack();
    public abstract void TakeDamage();
    public abstract void Down();
    public abstract void Dead();



}
