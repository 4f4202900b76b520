/*
 * Picks the texture that matches the cake colour of the recipe item currently selected in the
 * injected GameGlobalData. Each parameterless getter looks up that recipe item again on every
 * call, so its result follows whatever m_CurRecipeItemID holds at call time. The overloads that
 * take a CakeColorType skip the lookup and use the given colour. Flour textures come in six colour
 * variants. Liquid, cup, cup-baking and baking textures come only in white, brown and pink, and
 * any other colour falls through to the white texture.
 */
using UnityEngine;
using TabTale;

namespace Game
{
    public class GameCakeColorTextureControl : GameView {

        /// <summary>
        /// GetFlourTexture reads the flour lists with a 1-based index, so each list needs at least
        /// as many entries as the highest index any caller passes.
        /// </summary>
        [SerializeField]
        private System.Collections.Generic.List<Texture> m_WhiteTextureList;

        [SerializeField]
        private System.Collections.Generic.List<Texture> m_BrownTextureList;

        [SerializeField]
        private System.Collections.Generic.List<Texture> m_PinkTextureList;

        [SerializeField]
        private System.Collections.Generic.List<Texture> m_RainbowTextureList;

        [SerializeField]
        private System.Collections.Generic.List<Texture> m_FunfettiTextureList;

        [SerializeField]
        private System.Collections.Generic.List<Texture> m_ChocolateChipTextureList;


        /// <summary>
        /// Only white, brown and pink variants exist for the liquid, cup and baking textures.
        /// Rainbow, Funfetti and chocolate-chip cakes reach the white texture through each switch's
        /// default branch.
        /// </summary>
        [SerializeField]
    	private Texture m_WhiteLiquidTexture;

    	[SerializeField]
    	private Texture m_BrownLiquidTexture;

        [SerializeField]
        private Texture m_PinkLiquidTexture;


    	[SerializeField]
    	private Texture m_WhiteCupTexture;

    	[SerializeField]
    	private Texture m_BrownCupTexture;

        [SerializeField]
        private Texture m_PinkCupTexture;


    	[SerializeField]
    	private Texture m_WhiteCupBakingTexture;

    	[SerializeField]
    	private Texture m_BrownCupBakingTexture;

        [SerializeField]
        private Texture m_PinkCupBakingTexture;


    	[SerializeField]
    	private Texture m_WhiteBakingTexture;

    	[SerializeField]
    	private Texture m_BrownBakingTexture;

        [SerializeField]
        private Texture m_PinkBakingTexture;

        /// <summary>
        /// Injected rather than assigned in the inspector, so it is null until injection has run,
        /// and no getter that reads the current recipe may be called before then.
        /// </summary>
        [Inject] public GameGlobalData gameGlobalData { get;set;} 

        /// <summary>
        /// The index is 1-based: index 1 returns element 0 of the chosen list. Index 0, or an index
        /// above the list's count, throws ArgumentOutOfRangeException. A colour with no case of its
        /// own, or an unlisted enum value, uses the white list.
        /// </summary>
        public Texture GetFlourTexture(int index)
        {
            GameRecipeItemData data = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
            CakeColorType colorType = data.m_CakeColorType;
            switch (colorType)
            {
                case CakeColorType.Brown:
                    return m_BrownTextureList[index - 1];
                case CakeColorType.Pink:
                    return m_PinkTextureList[index - 1];
                case CakeColorType.Rainbow:
                    return m_RainbowTextureList[index - 1];
                case CakeColorType.Funfetti:
                    return m_FunfettiTextureList[index - 1];
                case CakeColorType.ChocoLatChips:
                    return m_ChocolateChipTextureList[index - 1];
                default:
                    return m_WhiteTextureList[index - 1];
            }
        }

        public Texture GetLiquidTexture()
        {
            GameRecipeItemData data = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
            CakeColorType colorType = data.m_CakeColorType;
            switch (colorType)
            {
                case CakeColorType.Brown:
                    return m_BrownLiquidTexture;
                case CakeColorType.Pink:
                    return m_PinkLiquidTexture;
                default:
                    return m_WhiteLiquidTexture;
            }
        }

        /// <summary>
        /// Brown and Pink have their own cup texture. Every other recipe colour returns the white
        /// cup.
        /// </summary>
        public Texture GetCupTexture()
        {
            GameRecipeItemData data = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
            CakeColorType colorType = data.m_CakeColorType;
            switch (colorType)
            {
                case CakeColorType.Brown:
                    return m_BrownCupTexture;
                case CakeColorType.Pink:
                    return m_PinkCupTexture;
                default:
                    return m_WhiteCupTexture;
            }
        }

        /// <summary>
        /// Same mapping as the parameterless overload, but the colour comes from the caller, so it
        /// can show a colour other than the current recipe's.
        /// </summary>
        public Texture GetCupTexture(CakeColorType color)
        {
            switch (color)
            {
                case CakeColorType.Brown:
                    return m_BrownCupTexture;
                case CakeColorType.Pink:
                    return m_PinkCupTexture;
                default:
                    return m_WhiteCupTexture;
            }
        }

        public Texture GetCupBakingTexture()
        {
            GameRecipeItemData data = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
            CakeColorType colorType = data.m_CakeColorType;
            switch (colorType)
            {
                case CakeColorType.Brown:
                    return m_BrownCupBakingTexture;
                case CakeColorType.Pink:
                    return m_PinkCupBakingTexture;
                default:
                    return m_WhiteCupBakingTexture;
            }
        }

        /// <summary>
        /// Colour is supplied by the caller. Brown and Pink map to their own texture, and
        /// everything else maps to the white cup-baking texture.
        /// </summary>
        public Texture GetCupBakingTexture(CakeColorType color)
        {
            switch (color)
            {
                case CakeColorType.Brown:
                    return m_BrownCupBakingTexture;
                case CakeColorType.Pink:
                    return m_PinkCupBakingTexture;
                default:
                    return m_WhiteCupBakingTexture;
            }
        }

        public Texture GetBakingTexture()
        {
            GameRecipeItemData data = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
            CakeColorType colorType = data.m_CakeColorType;
            switch (colorType)
            {
                case CakeColorType.Brown:
                    return m_BrownBakingTexture;
                case CakeColorType.Pink:
                    return m_PinkBakingTexture;
                default:
                    return m_WhiteBakingTexture;
            }
        }
    }
}
