public partial class OtherObject { }
