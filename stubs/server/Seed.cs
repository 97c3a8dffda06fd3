// Stands in for the back end's database: what seed.json beside the program holds, read once at
// start. Items are the app's own PSWCF27 contract classes; forms and catalogs carry a Time_Stamp
// beside them, as those contracts have none of their own.
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using PSWCF27;

namespace VelterioServer
{
    public class Seed
    {
        /// <summary>
        /// Leaves out the contracts' ExtensionData, which holds nothing to read or write.
        /// </summary>
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            WriteIndented = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    type =>
                    {
                        foreach (var property in type.Properties.Where(p => p.PropertyType == typeof(ExtensionDataObject)).ToList())
                            type.Properties.Remove(property);
                    }
                }
            }
        };

        public static Seed Load(string path)
        {
            var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), Json);
            seed.Folder = Path.GetDirectoryName(Path.GetFullPath(path));
            return seed;
        }

        public string Folder { get; private set; }

        /// <summary>
        /// Each User_Password is held as the app sends it.
        /// </summary>
        public List<Account> Accounts { get; set; }
        public Dictionary<string, string> SysConfig { get; set; }
        public List<Stamped<Form_Catalog>> Catalogs { get; set; }
        public List<Stamped<Form_Definition>> Forms { get; set; }
        /// <summary>
        /// Attachment id to the file, beside seed.json, that holds its bytes.
        /// </summary>
        public Dictionary<int, string> AttachmentFiles { get; set; }
        public List<SeedList> Lists { get; set; }
        public List<Asset> Assets { get; set; }
        public List<Job> Jobs { get; set; }
        public List<Project> Projects { get; set; }
        public List<Business> Businesses { get; set; }
    }

    public class Stamped<T>
    {
        public DateTime Time_Stamp { get; set; }
        public T Item { get; set; }
    }

    /// <summary>
    /// A list without its items, which GetListItems hands out apart.
    /// </summary>
    public class SeedList
    {
        public Option_List List { get; set; }
        public Option_Item[] Items { get; set; }
    }
}
