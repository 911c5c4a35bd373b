namespace ItemPlacementTool.Model
{
    /// <summary>
    /// The tool's own settings (@BOY_IPT_CONFIG, row "Setup").
    /// </summary>
    public class BaseConfiguration
    {
        public DefaultPlacementType DefaultPlacementType { get; private set; }

        public BaseConfiguration(DefaultPlacementType defaultPlacementType)
        {
            DefaultPlacementType = defaultPlacementType;
        }
    }
}
