public partial class ManyLayerTexture { }
