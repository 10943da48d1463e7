public partial class MinorFactionLogic_BotnetGolem { }
