public partial class AIPlotLogic_Shark_B { }
