// Stand-in for the engine's standard tone-mapping image effect: it keeps the operator the scripts
// choose and draws nothing.
using UnityEngine;

public class Tonemapping : MonoBehaviour
{
    public enum TonemapperType { SimpleReinhard, AdaptiveReinhard }

    public TonemapperType type = TonemapperType.SimpleReinhard;
}
