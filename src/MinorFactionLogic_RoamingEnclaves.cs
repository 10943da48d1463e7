public partial class MinorFactionLogic_RoamingEnclaves { }
