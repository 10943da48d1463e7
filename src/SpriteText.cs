public partial class SpriteText { }
