using System.Collections.Generic;
#if UNITY_STANDALONE
using Steamworks;
#endif
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using Zenmevel.Universal;

public class ShipTypeSummary : IBoundedSelfRenderer {
    public ForegroundUnitType LocalPlayerUnitData = null;
    public ForegroundObject GlobalProtoType = null;
    const int MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY = 100;
    public ForegroundObjectType[] foregroundObjectTypes = new ForegroundObjectType[MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY];
    bool[] objectTypes = new bool[MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY];
    int[] objectTypeMyCounts = new int[MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY];
    int[] objectTypeElsewhereCounts = new int[MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY];
    int[] objectTypeEnemyCounts = new int[MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY];
    int[] objectTypeAlliesCounts = new int[MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY];
    public bool HasMySinceReset = false;
    public bool HasAllySinceReset = false;
    public bool HasEnemySinceReset = false;
    public bool HasElsewhereSinceReset = false;
    int totalMy = 0;
    public int MaxTotalMy = 0;
    int totalEnemy = 0;
    public int MaxTotalEnemy = 0;
    int totalAllies = 0;
    public int MaxTotalAllies = 0;
    public int GroupIdentifierNumber = 0;
    public int GroupAllegianceType = 0;
    public int LastHadGameSecond = 0;
    public int LastRenderGameSecond = 0;
    public int PlanetNumberOfLastAdd = -1;

    public bool IsControlGroup = false;
    public int ControlGroupNumber = -1;

    public System.Collections.Generic.List<ForegroundUnitType> unitTypes = null;

    public ShipTypeSummary(ForegroundObjectType Type, int GroupIdentifierNumber, int GroupAllegianceType) {
        if (DatabaseContent.FgPrototypes[(int)Type] != null)
            GlobalProtoType = DatabaseContent.FgPrototypes[(int)Type];
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        if (localPlayer.UnitTypes != null)
            LocalPlayerUnitData = localPlayer.UnitTypes[(int)Type];
        this.GroupIdentifierNumber = GroupIdentifierNumber;
        this.GroupAllegianceType = GroupAllegianceType;

        style = MainCameraLogic.Instance.CurrentSkin.customStyles[(int)ZenmevelGUIManager.EProfileStyle.SelectedShipStatus_Small];
    }

    public ShipTypeSummary(int ControlGroupNumber, int GroupIdentifierNumber, int GroupAllegianceType)
    {
        this.GroupIdentifierNumber = GroupIdentifierNumber;
        this.ControlGroupNumber = ControlGroupNumber;
        this.GroupAllegianceType = GroupAllegianceType;

        switch (ControlGroupNumber)
        {
            case 10:
                //this is a bit of a hack but we want to use the new UI, which wants a single ForegroundObject to derive some of this data from; in this case we're convincing the game that cloaked are actually just regular destroyers
                GlobalProtoType = DatabaseContent.FgPrototypes[(int)ForegroundObjectType.Destroyer];
                LocalPlayerUnitData = GlobalProtoType.UnitData;
            break;
            default:
            IsControlGroup = true;
            GlobalProtoType = DatabaseContent.FgPrototypes[(int)ForegroundObjectType.Destroyer];
            LocalPlayerUnitData = GlobalProtoType.UnitData;
            break;
        }

        style = MainCameraLogic.Instance.CurrentSkin.customStyles[(int)ZenmevelGUIManager.EProfileStyle.SelectedShipStatus_Small];

    }

    public void SetTypePresent(ForegroundObject obj) {

        if (obj.ColdStoragePlanet != null)
            PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
        else if (obj.CurrentPlanet != null)
            PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;

        for (int i = 0; i < foregroundObjectTypes.Length; i++) {
            if (obj.UnitData.Immutable.Type == foregroundObjectTypes[i]) {
                objectTypes[i] = true;
                return;
            } else if (ForegroundObjectType.None == foregroundObjectTypes[i]) {
                foregroundObjectTypes[i] = obj.UnitData.Immutable.Type;
                objectTypes[i] = true;
                return;
            }
        }
    }

    public void AddEnemy(ForegroundObject obj) {
        if (obj.ColdStoragePlanet != null)
            PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
        else if (obj.CurrentPlanet != null)
            PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;

        for (int i = 0; i < foregroundObjectTypes.Length; i++) {
            if (obj.UnitData.Immutable.Type == foregroundObjectTypes[i]) {
                objectTypeEnemyCounts[i]++;
                TotalEnemy++;
                HasEnemySinceReset = true;
                return;
            } else if (ForegroundObjectType.None == foregroundObjectTypes[i]) {
                foregroundObjectTypes[i] = obj.UnitData.Immutable.Type;
                objectTypeEnemyCounts[i] = 1;
                TotalEnemy++;
                HasEnemySinceReset = true;
                return;
            }
        }
    }

    public void AddMy(ForegroundObject obj) {

        if (obj.ColdStoragePlanet != null)
            PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
        else if (obj.CurrentPlanet != null)
            PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;

        for (int i = 0; i < foregroundObjectTypes.Length; i++) {
            if (obj.UnitData.Immutable.Type == foregroundObjectTypes[i]) {
                objectTypeMyCounts[i]++;
                TotalMy++;
                HasMySinceReset = true;
                return;
            } else if (ForegroundObjectType.None == foregroundObjectTypes[i]) {
                foregroundObjectTypes[i] = obj.UnitData.Immutable.Type;
                objectTypeMyCounts[i] = 1;
                TotalMy++;
                HasMySinceReset = true;
                return;
            }
        }
    }

    public void AddAlly(ForegroundObject obj) {
        if (obj.ColdStoragePlanet != null)
            PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
        else if (obj.CurrentPlanet != null)
            PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;

        for (int i = 0; i < foregroundObjectTypes.Length; i++) {
            if (obj.UnitData.Immutable.Type == foregroundObjectTypes[i]) {
                objectTypeAlliesCounts[i]++;
                TotalAllies++;
                HasAllySinceReset = true;
                return;
            } else if (ForegroundObjectType.None == foregroundObjectTypes[i]) {
                foregroundObjectTypes[i] = obj.UnitData.Immutable.Type;
                objectTypeAlliesCounts[i] = 1;
                TotalAllies++;
                HasAllySinceReset = true;
                return;
            }
        }
    }

    public void AddMyElsewhere(ForegroundObject obj) {
        if (obj.ColdStoragePlanet != null)
            PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
        else if (obj.CurrentPlanet != null)
            PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;
        for (int i = 0; i < foregroundObjectTypes.Length; i++) {
            if (obj.UnitData.Immutable.Type == foregroundObjectTypes[i]) {
                objectTypeElsewhereCounts[i]++;
                HasElsewhereSinceReset = true;
                return;
            } else if (ForegroundObjectType.None == foregroundObjectTypes[i]) {
                foregroundObjectTypes[i] = obj.UnitData.Immutable.Type;
                objectTypeElsewhereCounts[i] = 1;
                HasElsewhereSinceReset = true;
                return;
            }
        }
    }

    public void ClearObjectTypePresence() {
        for (int i = 0; i < foregroundObjectTypes.Length; i++) {
            if (foregroundObjectTypes[i] == ForegroundObjectType.None)
                return;
            objectTypes[i] = false;
        }
    }

    public int GetEnemy(ForegroundObjectType type) {
        for (int i = 0; i < foregroundObjectTypes.Length; i++) {
            if (foregroundObjectTypes[i] == ForegroundObjectType.None)
                return 0;
            if (foregroundObjectTypes[i] == type)
                return objectTypeEnemyCounts[i];
        }
        return 0;
    }

    public int GetMy(ForegroundObjectType type) {
        for (int i = 0; i < foregroundObjectTypes.Length; i++) {
            if (foregroundObjectTypes[i] == ForegroundObjectType.None)
                return 0;
            if (foregroundObjectTypes[i] == type)
                return objectTypeMyCounts[i];
        }
        return 0;
    }

    public int GetAlly(ForegroundObjectType type) {
        for (int i = 0; i < foregroundObjectTypes.Length; i++) {
            if (foregroundObjectTypes[i] == ForegroundObjectType.None)
                return 0;
            if (foregroundObjectTypes[i] == type)
                return objectTypeAlliesCounts[i];
        }
        return 0;
    }

    public int GetElsewhere(ForegroundObjectType type) {
        for (int i = 0; i < foregroundObjectTypes.Length; i++) {
            if (foregroundObjectTypes[i] == ForegroundObjectType.None)
                return 0;
            if (foregroundObjectTypes[i] == type)
                return objectTypeElsewhereCounts[i];
        }
        return 0;
    }

    public int TotalMy {
        get {
            return totalMy;
        }
        set {
            totalMy = value;
            if (value > 0)
                HasMySinceReset = true;
            if (value > MaxTotalMy)
                MaxTotalMy = value;
        }
    }
    public int TotalEnemy {
        get {
            return totalEnemy;
        }
        set {
            totalEnemy = value;
            if (value > 0)
                HasEnemySinceReset = true;
            if (value > MaxTotalEnemy)
                MaxTotalEnemy = value;
        }

    }
    public int TotalAllies {
        get {
            return totalAllies;
        }
        set {
            totalAllies = value;
            if (value > 0)
                HasAllySinceReset = true;
            if (value > MaxTotalAllies)
                MaxTotalAllies = value;
        }
    }

    public void Reset() {
        for (int i = 0; i < MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY; i++) {
            objectTypes[i] = false;
            objectTypeMyCounts[i] = 0;
            objectTypeElsewhereCounts[i] = 0;
            objectTypeEnemyCounts[i] = 0;
            objectTypeAlliesCounts[i] = 0;
        }
        TotalMy = 0;
        TotalEnemy = 0;
        TotalAllies = 0;
        HasElsewhereSinceReset = false;
        HasMySinceReset = false;
        HasAllySinceReset = false;
        HasEnemySinceReset = false;
    }
    UnityEngine.GUIStyle style = null;
    public UnityEngine.GUIStyle Style {
        get {
            return style;
        }
    }
    public static int HALF_HEIGHT = 12;

    #region allied images
    private static SummaryTypeImage[] typeTextures = new SummaryTypeImage[2291];
    public class SummaryTypeImage {
        public ManyLayerTexture My;
        public ManyLayerTexture MyBordered;
        public ManyLayerTexture Allies;
        public ManyLayerTexture AlliesBordered;
        public ManyLayerTexture Enemy;
        public ManyLayerTexture Empty;
        public ManyLayerTexture MyHigh;
        public ManyLayerTexture MyBorderedHigh;
        public ManyLayerTexture AlliesHigh;
        public ManyLayerTexture AlliesBorderedHigh;
        public ManyLayerTexture EnemyHigh;
        public ManyLayerTexture EmptyHigh;
        public SummaryTypeImage(GameImage IconImage, GameImage BorderImage, GameImage OverlayImage, SummaryIconType IconType) {
            int OverlayX = 0;
            int OverlayY = 0;
            if (OverlayImage != null) {
                OverlayX = 16 - (OverlayImage.DesiredImageSize / 2);
                OverlayY = 32 + (OverlayImage.DesiredImageSize == 8 ? 2 : 0);
            }
            UnityEngine.Color Blue = ColorMath.YouBlue;
            TextureLayerType LastLayerType = TextureLayerType.Diffuse;
            bool IsMaterial = false;
            My = ManyLayerTexture.CreateQuadLayerMinusZero(GetIconTypeImage(IconType, true, false, false),
                IconImage, BorderImage, OverlayImage,
                Blue, ColorMath.PlanetarySummaryBorder, ColorMath.White, LastLayerType,
                TextureLayerType.CopyOver, TextureLayerType.CopyOver,
                0.5f, 0, 0, false, IsMaterial, false, OverlayX, OverlayY);
            MyBordered = ManyLayerTexture.CreateQuadLayerMinusZero(GetIconTypeImage(IconType, true, false, false),
                IconImage, BorderImage, OverlayImage,
                Blue, ColorMath.YellowFull, ColorMath.White, LastLayerType,
                TextureLayerType.CopyOver, TextureLayerType.CopyOver,
                0.5f, 0, 0, false, IsMaterial, false, OverlayX, OverlayY);
            Allies = ManyLayerTexture.CreateQuadLayerMinusZero(GetIconTypeImage(IconType, false, false, false),
                IconImage, BorderImage, OverlayImage,
                ColorMath.AlliesYellow, ColorMath.PlanetarySummaryBorder, ColorMath.White, LastLayerType,
                TextureLayerType.CopyOver, TextureLayerType.CopyOver,
                0.5f, 0, 0, false, IsMaterial, false, OverlayX, OverlayY);
            AlliesBordered = ManyLayerTexture.CreateQuadLayerMinusZero(GetIconTypeImage(IconType, false, false, false),
                IconImage, BorderImage, OverlayImage,
                ColorMath.AlliesYellow, ColorMath.YellowFull, ColorMath.White, LastLayerType,
                TextureLayerType.CopyOver, TextureLayerType.CopyOver,
                0.5f, 0, 0, false, IsMaterial, false, OverlayX, OverlayY);
            Enemy = ManyLayerTexture.CreateQuadLayerMinusZero(GetIconTypeImage(IconType, false, true, false),
                IconImage, BorderImage, OverlayImage,
                ColorMath.EnemyRed, ColorMath.PlanetarySummaryBorder, ColorMath.White, LastLayerType,
                TextureLayerType.CopyOver, TextureLayerType.CopyOver,
                0.5f, 0, 0, false, IsMaterial, false, OverlayX, OverlayY);
            Empty = ManyLayerTexture.CreateQuadLayerMinusZero(GetIconTypeImage(IconType, false, false, false),
                IconImage, BorderImage, OverlayImage,
                ColorMath.White, ColorMath.PlanetarySummaryBorder, ColorMath.White, TextureLayerType.CopyOver,
                TextureLayerType.CopyOver, TextureLayerType.CopyOver,
                0, 0, 0, false, IsMaterial, false, OverlayX, OverlayY);



            MyHigh = ManyLayerTexture.CreateQuadLayerMinusZero(GetIconTypeImage(IconType, true, false, true),
                IconImage, BorderImage, OverlayImage,
                Blue, ColorMath.PlanetarySummaryBorder, ColorMath.White, LastLayerType,
                TextureLayerType.CopyOver, TextureLayerType.CopyOver,
                0.5f, 0, 0, false, IsMaterial, false, OverlayX, OverlayY);
            MyBorderedHigh = ManyLayerTexture.CreateQuadLayerMinusZero(GetIconTypeImage(IconType, true, false, true),
                IconImage, BorderImage, OverlayImage,
                Blue, ColorMath.YellowFull, ColorMath.White, LastLayerType,
                TextureLayerType.CopyOver, TextureLayerType.CopyOver,
                0.5f, 0, 0, false, IsMaterial, false, OverlayX, OverlayY);
            AlliesHigh = ManyLayerTexture.CreateQuadLayerMinusZero(GetIconTypeImage(IconType, false, false, true),
                IconImage, BorderImage, OverlayImage,
                ColorMath.AlliesYellow, ColorMath.PlanetarySummaryBorder, ColorMath.White, LastLayerType,
                TextureLayerType.CopyOver, TextureLayerType.CopyOver,
                0.5f, 0, 0, false, IsMaterial, false, OverlayX, OverlayY);
            AlliesBorderedHigh = ManyLayerTexture.CreateQuadLayerMinusZero(GetIconTypeImage(IconType, false, false, true),
                IconImage, BorderImage, OverlayImage,
                ColorMath.AlliesYellow, ColorMath.YellowFull, ColorMath.White, LastLayerType,
                TextureLayerType.CopyOver, TextureLayerType.CopyOver,
                0.5f, 0, 0, false, IsMaterial, false, OverlayX, OverlayY);
            EnemyHigh = ManyLayerTexture.CreateQuadLayerMinusZero(GetIconTypeImage(IconType, false, true, true),
                IconImage, BorderImage, OverlayImage,
                ColorMath.EnemyRed, ColorMath.PlanetarySummaryBorder, ColorMath.White, LastLayerType,
                TextureLayerType.CopyOver, TextureLayerType.CopyOver,
                0.5f, 0, 0, false, IsMaterial, false, OverlayX, OverlayY);
            EmptyHigh = ManyLayerTexture.CreateQuadLayerMinusZero(GetIconTypeImage(IconType, false, false, true),
                IconImage, BorderImage, OverlayImage,
                ColorMath.White, ColorMath.PlanetarySummaryBorder, ColorMath.White, TextureLayerType.CopyOver,
                TextureLayerType.CopyOver, TextureLayerType.CopyOver,
                0, 0, 0, false, IsMaterial, false, OverlayX, OverlayY);
        }
        GameImage GetIconTypeImage(SummaryIconType IconType, bool IsMy, bool IsEnemy, bool IsHighlighted) {
            switch (IconType) {
                case SummaryIconType.FixedMilitary:
                    if (IsHighlighted) {
                        if (IsMy)
                            return PlanetarySummary.InnerFixedMilitaryMy;
                        else if (IsEnemy)
                            return PlanetarySummary.InnerFixedMilitaryEnemy;
                        else
                            return PlanetarySummary.InnerFixedMilitaryAllied;
                    } else {
                        return PlanetarySummary.InnerFixedMilitary;
                    }
                case SummaryIconType.FixedNonMilitary:
                    if (IsHighlighted) {
                        if (IsMy)
                            return PlanetarySummary.InnerFixedNonMilitaryMy;
                        else if (IsEnemy)
                            return PlanetarySummary.InnerFixedNonMilitaryEnemy;
                        else
                            return PlanetarySummary.InnerFixedNonMilitaryAllied;
                    } else {
                        return PlanetarySummary.InnerFixedNonMilitary;
                    }
                case SummaryIconType.MobileMilitary:
                    if (IsHighlighted) {
                        if (IsMy)
                            return PlanetarySummary.InnerMobileMilitaryMy;
                        else if (IsEnemy)
                            return PlanetarySummary.InnerMobileMilitaryEnemy;
                        else
                            return PlanetarySummary.InnerMobileMilitaryAllied;
                    } else {
                        return PlanetarySummary.InnerMobileMilitary;
                    }
                case SummaryIconType.MobileNonMilitary:
                    if (IsHighlighted) {
                        if (IsMy)
                            return PlanetarySummary.InnerMobileNonMilitaryMy;
                        else if (IsEnemy)
                            return PlanetarySummary.InnerMobileNonMilitaryEnemy;
                        else
                            return PlanetarySummary.InnerMobileNonMilitaryAllied;
                    } else {
                        return PlanetarySummary.InnerMobileNonMilitary;
                    }

                default:
                    return PlanetarySummary.Inner;
            }
        }
    }
    #endregion

    #region control groups
    private static SummaryGroupImage[] groupTextures = new SummaryGroupImage[11];

    public class SummaryGroupImage
    {
        public ManyLayerTexture ControlGroup;
        public ManyLayerTexture ControlGroupBordered;

        public SummaryGroupImage(int ControlGroupNumber)
        {
            GameImage ShipIcon = null;
            GameImage HighlightIcon = null;
            Color color = ColorMath.Black;
            Color borderColor = ColorMath.DarkerGray;
            switch (ControlGroupNumber)
            {
                case 10:
                ShipIcon = Game.Instance.GetGameImage("GalaxyView/Cloaked/Icon", TextureWrapMode.Clamp);
                HighlightIcon = Game.Instance.GetGameImage("GalaxyView/Cloaked/Border", TextureWrapMode.Clamp);
                color = ColorMath.White;
                borderColor = ColorMath.White;
                break;
                default:
                ShipIcon = Game.Instance.GetGameImage("ControlGroup" + ControlGroupNumber + "Icon", TextureWrapMode.Clamp);
                HighlightIcon = Game.Instance.GetGameImage("ControlGroupIcon" + ControlGroupNumber + "Border", TextureWrapMode.Clamp);
                break;
            }
            ControlGroup = ManyLayerTexture.CreateTriLayerMinusZero(
                PlanetarySummary.Inner, 
                ShipIcon, 
                HighlightIcon, 
                color,
                ColorMath.White,
                TextureLayerType.CopyOver,
                TextureLayerType.CopyOver,
               0.0f, 0, false, false);
            ControlGroupBordered = ManyLayerTexture.CreateTriLayerMinusZero(
                PlanetarySummary.Inner,
                ShipIcon,
                HighlightIcon,
                borderColor,
                ColorMath.White,
                TextureLayerType.CopyOver,
                TextureLayerType.CopyOver,
               0.0f, 0, false, false);
        }
    }
    #endregion

    #region rendering
    /// <summary>
    /// This renders directly on the GUI in the bottom left
    /// </summary>
    /// <param name="buttonRect"></param>
    /// <param name="IsEnabled"></param>
    public void RenderSelf(Rect buttonRect, bool IsEnabled) {
        if (this == null || GlobalProtoType == null ||
            LocalPlayerUnitData == null) {
            Game.Instance.renderer.DrawGUIImage(PlanetarySummary.Inner , buttonRect.xMin + 4, buttonRect.yMin + 4);
            return;
        }

        bool IsHighlighted = true;
        //this is to fix a bug where if the mouse was moving quickly it would increment the group made drawn to infinity or something close, and it would then not have the detail sidebar's highlight.
        if (PlanetarySummaryItemDetailWindow.Instance.ShouldBeDrawnNextGUIFrame && 
            PlanetarySummaryItemDetailWindow.Instance.lastRenderedSummaryItem != null) {
            if (PlanetarySummaryItemDetailWindow.Instance.lastRenderedSummaryItem == this) {
                IsHighlighted = false;
            } else if (PlanetarySummaryItemDetailWindow.Instance.lastRenderedSummaryItem.GlobalProtoType != null  &&
                    GlobalProtoType != null) {
                if (PlanetarySummaryItemDetailWindow.Instance.lastRenderedSummaryItem.GlobalProtoType.UnitData.Immutable.Type == GlobalProtoType.UnitData.Immutable.Type)
                    IsHighlighted = false;
            }
        }
        if (IsHighlighted && TotalAllies == 0 && TotalEnemy == 0 && TotalMy == 0 && Game.Instance.ShowGuideForMark < 0)
            IsHighlighted = false;

        Texture2D background = null;
        if (ControlGroupNumber >= 0)
        {
            if (groupTextures[ControlGroupNumber] == null)
                groupTextures[ControlGroupNumber] = new SummaryGroupImage(ControlGroupNumber);
            SummaryGroupImage textureSearch = groupTextures[ControlGroupNumber];
            bool colored = TotalMy > 0 && Game.Instance.selectedObjControlGroups[ControlGroupNumber] || ControlGroupNumber >= 10; //also set this to "colored" if the control group number of this display icon is 10 or more; which means that this is the cloaked group
            if (colored)
                background = textureSearch.ControlGroupBordered.FinalTexture;
            else
                background = textureSearch.ControlGroup.FinalTexture;
        }
        else
        {
            if (typeTextures[(int)GlobalProtoType.UnitData.Immutable.Type] == null) {//just in case somehow this got missed in the initial cache setting, fill this in on demand
                typeTextures[(int)GlobalProtoType.UnitData.Immutable.Type] = new SummaryTypeImage(
                    (GameImage)GlobalProtoType.UnitData.Immutable.Animator.FarZoomImageSmall,
                    (GameImage)GlobalProtoType.UnitData.Immutable.Animator.FarZoomBorderImageSmall, 
                    LocalPlayerUnitData.Immutable.NicheImageIsUnique ? LocalPlayerUnitData.Immutable.NicheImage : null,
                    LocalPlayerUnitData.Immutable.SummaryIconType);
            }
            SummaryTypeImage textureSearch = typeTextures[(int)GlobalProtoType.UnitData.Immutable.Type];
            if (MaxTotalMy > 0) {
                bool colored = Game.Instance.selectedObjIconsMy[GlobalProtoType.UnitData.Immutable.GroupIdentifierField];
                if (IsHighlighted) {
                    if (colored) {
                        background = textureSearch.MyBorderedHigh.FinalTexture;
                    } else
                    {
                        background = textureSearch.MyHigh.FinalTexture;
                    }
                }
                else {
                    if (colored) {
                        background = textureSearch.MyBordered.FinalTexture;
                    } else
                    {
                        background = textureSearch.My.FinalTexture;
                    }
                }
            } else if (MaxTotalEnemy > 0) {
                if (IsHighlighted) {
                    background = textureSearch.EnemyHigh.FinalTexture;
                } else {
                    background = textureSearch.Enemy.FinalTexture;
                }
            } else if (MaxTotalAllies > 0) {
                bool colored = Game.Instance.selectedObjIconsAllies[GlobalProtoType.UnitData.Immutable.GroupIdentifierField];
                if (IsHighlighted) {
                    if (colored) {
                        background = textureSearch.AlliesBorderedHigh.FinalTexture;
                    } else
                    {
                        background = textureSearch.AlliesHigh.FinalTexture;
                    }
                }
                else {
                    if (colored) {
                        background = textureSearch.AlliesBordered.FinalTexture;
                    } else
                    {
                        background = textureSearch.Allies.FinalTexture;
                    }
                }
            } else {
                if (IsHighlighted) {
                    background = textureSearch.EmptyHigh.FinalTexture;
                } else {
                    background = textureSearch.Empty.FinalTexture;
                }
            }
        }
        if (background != null) {
            Game.Instance.renderer.DrawGUITexture(background, buttonRect.xMin + 4, buttonRect.yMin + 4);
        }

        string text = "";
        bool Multline = false;
        Color textColor;
        if (Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowStrongWeakInfo] &&
            Game.Instance.objectWithCursorOver != null) {
            if (!IsControlGroup &&
                GroupIdentifierNumber != 10 && //indicates cloaked
                GlobalProtoType != null) {
                ForegroundUnitType myUnitType = GlobalProtoType.UnitData;
                ForegroundUnitType theirUnitType = Game.Instance.objectWithCursorOver.UnitData;
                //show matchup information; ctrl uses threat-range scaling, while alt uses squad strength
                InGameStatsWindow.ReferenceCombatMatchupLineItem route = InGameStatsWindow.ReferenceCombatMatchupLineItem.Create(myUnitType, theirUnitType,
                    Game.Instance.ActiveKeyBinds[(int)KeyBind.MakeStrongWeakInfoUseOneOnOneComparison] ? 
                        InGameStatsWindow.ReferenceComparisonType.OneVsOne :
                        InGameStatsWindow.ReferenceComparisonType.CapVsCap
                    );
                text = Language.Current.GetValue("ReferenceComparisonResultType_" + route.ResultType);
                if (route.ResultMagnitude != Mat.NegativeOne) {
                    Multline = true;
                    text += "\n" + route.ResultMagnitude.ToDoubleNonSim().ToString("0") + "%";
                }
                switch (route.ResultType) {
                    case InGameStatsWindow.ReferenceComparisonResultType.Win:
                        textColor = ColorMath.Blue;
                        break;
                    case InGameStatsWindow.ReferenceComparisonResultType.Loss:
                        textColor = ColorMath.Red;
                        break;
                    default:
                        textColor = ColorMath.AlliesYellow;
                        break;
                }
            } else {
                text = "";
                textColor = ColorMath.White;
            }
        } else {
            if (Game.Instance.ShowGuideForMark >= 1 && GlobalProtoType != null) {
                text = ForegroundObject.ShipLevelStrings[Game.Instance.ShowGuideForMark - 1];
                textColor = ForegroundObject.ShipLevelColors[Game.Instance.ShowGuideForMark - 1];
            } else {
                if (TotalMy > 0) {
                    text = TotalMy.ToString("#,##0");
                    textColor = ColorMath.YouBlue;
                } else if (TotalEnemy > 0) {
                    text = TotalEnemy.ToString("#,##0");
                    textColor = ColorMath.EnemyRed;
                } else if (TotalAllies > 0) {
                    text = TotalAllies.ToString("#,##0");
                    textColor = ColorMath.AlliesYellow;
                } else {
                    textColor = ColorMath.White;
                }
            }
        }
        ZenmevelGUIManager.Instance.DrawTextViaRenderer(
            new Rect(
                buttonRect.x + 4,
                buttonRect.y + 44 - 7 + (Multline ? -13 : 0),
                buttonRect.width - 4, buttonRect.height),
            text.ToString(), FontType.TinyBold, true, false, textColor);
    }
    #endregion
}
