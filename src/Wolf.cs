/*
 * Character subclass whose four required overrides and MoveAround all have empty bodies. It also
 * declares nested enums that list friend and enemy behaviors.
 */
using UnityEngine;

public class Wolf: Character
{

    public Wolf()
    {
    }

    /// <summary>
    /// Top-level disposition: friend, enemy or neither.
    /// </summary>
    public new enum status
    {
        Friend,
        Enemy,
        None
    }

    /// <summary>
    /// Enemy and Friend are nested classes that hold no data. Each contains only its own status
    /// enum, so the names are written as Wolf.Enemy.status and Wolf.Friend.status.
    /// </summary>
    public class Enemy
    {
        public enum status
        {
            DestroyRoom,
            MoveAround,
            Sitdown,
            Bark,
            Attack,
            TakeDatage,
            Down,
            Runaway,
            Dead,
            None,
        }
    }

    public class Friend
    {

        public enum status
        {
            MoveAround,
            Sitdown,
            Eating,
            Sleeping,
            Performs,
            Laydown,
            None,
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public override void Attack()
    {
    }

    public override void TakeDamage()
    {
    }
    public override void Down()
    {
    }

    public override void Dead()
    {
    }

    public void MoveAround()
    {
    }
}
