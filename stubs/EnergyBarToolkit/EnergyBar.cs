// Stand-in for Energy Bar Toolkit (EnergyBarToolkit): the bar keeps its current value and the uGUI
// filled renderer keeps its foreground sprites' colours; nothing is rendered.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EnergyBarToolkit
{
    public class EnergyBar : MonoBehaviour
    {
        public int valueCurrent;
    }

    public class EnergyBarUGUIBase : MonoBehaviour
    {
        public List<SpriteTex> spritesForeground = new List<SpriteTex>();

        [Serializable]
        public class SpriteTex
        {
            public Color color = Color.white;
        }
    }

    public class FilledRendererUGUI : EnergyBarUGUIBase { }
}
