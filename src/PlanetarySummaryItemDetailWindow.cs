public partial class PlanetarySummaryItemDetailWindow { }
