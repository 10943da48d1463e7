public partial class ZenmevelGUIManager {
    /// <summary>Slots of the GUI skin's custom styles used for the planetary ship summary.</summary>
    public enum EProfileStyle {
        /// <summary>The plain list-item style, as the other ship-type lists use.</summary>
        SelectedShipStatus_Small = 1
    }
}
