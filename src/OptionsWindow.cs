public partial class OptionsWindow { }
