/*
 * Fades the torus in by tweening its material's alpha from 0 to 1 over the given time in seconds.
 */
using UnityEngine;
using TabTale;
using Game;

namespace Game
{
    public class GameDoughnutTorusControl : GameView
    {
        [SerializeField]
        private Renderer m_TorusRenderer;

        public void ShowDoughnutTorus(float time)
        {
            Material mat = m_TorusRenderer.material;
            // Only alpha changes; the current RGB is kept on every step.
            LeanTween.value(gameObject, 0, 1, time).setOnUpdate((float value) =>
            {
                mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, value);
                m_TorusRenderer.material = mat;
            });
        }

    }
}
