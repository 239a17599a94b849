// Stand-in for the outside Particle2DSystem (renderer, plain): plays until stopped; keeps its colours.
using System;
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    [Serializable]
    public class ConfigValues
    {
        public Color32 startColor = new Color32(255, 255, 255, 255), endColor = new Color32(255, 255, 255, 255);
    }

    public ConfigValues configValues = new ConfigValues();

    public bool isPlaying { get; private set; }

    public void Play()
    {
        isPlaying = true;
    }

    public void Stop()
    {
        isPlaying = false;
    }

    public override string Summary()
    {
        return base.Summary() + (isPlaying ? " playing" : " stopped");
    }
}
