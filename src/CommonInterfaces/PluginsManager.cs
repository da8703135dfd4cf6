using System.IO;
using System.Xml.Serialization;

namespace CommonInterfaces
{
    public class PluginsManager
    {
        private readonly string pathOfPlugins;
        private readonly PluginsMapper mapper;

        /// <summary>
        /// Reads the plugin map saved in the plugins folder.
        /// </summary>
        public PluginsManager(string pathOfPlugins)
        {
            this.pathOfPlugins = pathOfPlugins;
            mapper = new PluginsMapper(pathOfPlugins);
        }
        public string PathOfPlugins
        {
            get { return pathOfPlugins; }
        }
        public PluginsMapper Mapper
        {
            get { return mapper; }
        }
    }

    /// <summary>
    /// The plugin map, kept as PluginsMap.xml in the plugins folder.
    /// </summary>
    public class PluginsMapper
    {
        public const string FileName = "PluginsMap.xml";
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(PersistentPluginsMapEntries));
        private PersistentPluginsMapEntries mapEntries = new PersistentPluginsMapEntries();

        /// <summary>
        /// No map file in the folder leaves the map empty.
        /// </summary>
        public PluginsMapper(string pathOfPlugins)
        {
            string file = Path.Combine(pathOfPlugins, FileName);
            if (File.Exists(file))
                using (FileStream stream = File.OpenRead(file))
                    mapEntries = (PersistentPluginsMapEntries)serializer.Deserialize(stream);
        }
        public PersistentPluginsMapEntries MapEntries
        {
            get { return mapEntries; }
            set { mapEntries = value; }
        }

        public void SavePluginsMap(string pathOfPlugins)
        {
            using (FileStream stream = File.Create(Path.Combine(pathOfPlugins, FileName)))
                serializer.Serialize(stream, mapEntries);
        }
    }
}
