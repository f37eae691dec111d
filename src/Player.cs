using UnityEngine;

public class Player : Character
{
    public Player()
    {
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

    /// <summary>
    /// Both return 0, whatever the inherited attack and defense fields hold.
    /// </summary>
    public int GetAttackPoints()
    {
        return 0;
    }

    public int GetDefencePoints()
    {
        return 0;
    }
}
