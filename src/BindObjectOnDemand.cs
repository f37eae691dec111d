/*
 * Plays the director's timeline with a new copy of the character bound to its animation track, and
 * destroys the copy once the graph is done. Play starts this only when no run is active, and the
 * run clears the handle when it finishes.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;

public class BindObjectOnDemand : MonoBehaviour
{
    [SerializeField]
    private Animator character;
    [SerializeField]
    private PlayableDirector director;
    private Coroutine coroutine;

    public IEnumerator PlayAnimation()
    {
        var instantiateCharacter = Instantiate(character.gameObject).GetComponent<Animator>();
        Bind(instantiateCharacter);
        director.Play();
        yield return new WaitUntil(() => director.playableGraph.IsDone());
        coroutine = null;
        Destroy(instantiateCharacter.gameObject);
    }

    private void Bind(Animator animator)
    {
        // First throws if no output has this stream name.
        var output = director.playableAsset.outputs.First(c => c.streamName == "CharacterAnimationTrack");
        director.SetGenericBinding(output.sourceObject, animator);
    }

    public void Play()
    {
        if (coroutine == null)
        {
            coroutine = StartCoroutine(PlayAnimation());
        }
    }
}
