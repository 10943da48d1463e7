public partial class GameImageIndexer { }
