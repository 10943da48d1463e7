public partial class AIPlotLogic_Shark { }
