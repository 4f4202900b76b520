/*
 * On Start, reads the current recipe from global data and gives the dough and baked cookie
 * renderers the materials for its color type. Color types other than the two handled keep their
 * existing materials. A renderer left unassigned is skipped.
 */
using TabTale;
using UnityEngine;
using Game;
using ZenmeNia;

namespace Game
{
    public class GameCookiesColor : GameView
    {
        [SerializeField]
        private int m_Index;
        [SerializeField]
        private Renderer m_DoughtRenderer;
        [SerializeField]
        private Renderer m_BakeryRenderer;
        private GameGlobalData gameGlobalData;
        private GameRecipeItemData m_CurRecipeItemData;
        private void Start()
        {
            InitColor();
        }

        private void InitColor()
        {
            gameGlobalData = TallenorRoot.GetInstance<GameGlobalData>();
            m_CurRecipeItemData = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
            switch (m_CurRecipeItemData.m_CakeColorType)
            {
                case CakeColorType.ChocoLatChips:
                    if (m_DoughtRenderer != null)
                        m_DoughtRenderer.material = Instantiate(Resources.Load<Material>("chocolate_mat/dough_chocolate_chocolate_002"));
                    if (m_BakeryRenderer != null)
                        m_BakeryRenderer.material = Instantiate(Resources.Load<Material>(string.Format("chocolate_mat/baked_cookies_chocolate_{0:D3}", m_Index)));
                    break;
                case CakeColorType.Pink:
                    if (m_DoughtRenderer != null)
                        m_DoughtRenderer.material = Instantiate(Resources.Load<Material>("strawberry_mat/dough_strawberry"));
                    if (m_BakeryRenderer != null)
                        m_BakeryRenderer.material = Instantiate(Resources.Load<Material>(string.Format("strawberry_mat/baked_cookies_strawberry_{0:D3}", m_Index)));
                    break;
            }
        }
    }
}
