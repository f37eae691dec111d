using UnityEngine;

/// <summary>
/// アニメーション終了までコルーチンを待機させます
/// </summary>
public class WaitForAnimation : CustomYieldInstruction
{
    /// <summary>
    /// 監視対象のアニメーター
    /// </summary>
    private Animator m_animator;

    /// <summary>
    /// 最後に検知したステート
    /// </summary>
    private int m_lastStateHash;
	
    private int m_layerNo;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="animator">監視対象のアニメーター</param>
    public WaitForAnimation(Animator animator,int layerNo)
    {
        // 初期化
        Init(animator, layerNo, animator.GetCurrentAnimatorStateInfo(layerNo).fullPathHash);
    }

    /// <summary>
    /// クラスの初期化
    /// </summary>
    /// <param name="animator">監視対象とするアニメーター</param>
    /// <param name="hash">現在のアニメーションステート</param>
    private void Init(Animator animator,int layerNo, int hash)
    {
		m_layerNo = layerNo;
        m_animator = animator;
        m_lastStateHash = hash;
    }

    /// <summary>
    /// 実行するべきかどうか
    /// </summary>
    public override bool keepWaiting
    {
        get
        {
            AnimatorStateInfo animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(m_layerNo);

            // Waiting ends when the layer leaves the state seen at construction or its normalized
            // time reaches 1, so a looping state ends after one pass.
            return (animatorStateInfo.fullPathHash == m_lastStateHash) && (animatorStateInfo.normalizedTime < 1.0f);
        }
    }
}
