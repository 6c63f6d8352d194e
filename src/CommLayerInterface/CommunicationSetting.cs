namespace CommLayerInterface
{
    /// <summary>The settings of a communication module: groups of values, each a tree of items.</summary>
    public class CommunicationSetting
    {
        public SettingGroup[] Groups { get; set; }
    }

    public class SettingGroup
    {
        public SettingValue[] Values { get; set; }
    }

    public class SettingValue
    {
        public ItemValue[] Items { get; set; }
    }

    public class ItemValue
    {
        public ItemValue(string name, params ItemValue[] items)
        {
            Name = name;
            Items = items;
        }

        public string Name { get; }

        public ItemValue[] Items { get; }
    }
}
