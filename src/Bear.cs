/*
 * Relays bear actions to shared singletons. The three attack methods ask BearAttackManager to
 * apply the matching damage, and the sound methods each play one effect. BiteOff adds a camera
 * shake and a ground effect, and GroundParticle passes a depth straight to BearManager.
 */
using DG.Tweening;
using UnityEngine;

public class Bear : MonoBehaviour
{
    public Animator animator;
    public BearParams petParams;
    public BearState petState;
    
    public GameObject[] playItems;

    public GameObject[] clothes;

    public void RightHandAttack()
    {
        Singleton<BearAttackManager>.Instance.GetRightHandAttackDamage();
    }

    public void LeftHandAttack()
    {
        Singleton<BearAttackManager>.Instance.GetLeftHandAttackDamage();
    }

    public void BiteAttack()
    {
        Singleton<BearAttackManager>.Instance.GetBiteAttackDamage();
    }

    public void Eat()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Eat);
    }

    public void BiteOff()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.GetAttack);
        // Shakes the virtual camera for 0.35 s with strength 0.125, 5 vibrations and randomness
        // 90, without snapping to whole values.
        Singleton<GameManager>.Instance.mainVurtualCamera.DOShakePosition(0.35f, .125f, 5, 90f, false);
        // Uses the fixed hand-attack depth rather than stopPosition, so this dust appears at -1.5
        // whichever attack is running.
        Singleton<BearManager>.Instance.GroundParticle(BearAttackManager.handAttackPosition);
    }

    public void Piano()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Piano);
    }
    public void Horn()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Horn);
    }

    public void Breath()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Breath);
    }
    
    public void GroundParticle(float zPos)
    {
        Singleton<BearManager>.Instance.GroundParticle(zPos);
    }
}
