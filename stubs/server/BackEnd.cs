// Stands in for the back end's service logic: checks the login on every call, answers downloads
// from the seed for the account's business and newer than last_request, and takes uploads (a
// result file gets server ids for itself, its sections and answers; photos are written to the
// uploads folder, beside the file's JSON).
using System.Text.Json;
using PSWCF27;

namespace VelterioServer
{
    public class BackEnd
    {
        public Seed Seed { get; }
        private readonly string _uploadsFolder;
        private readonly List<Upload> _uploads = new List<Upload>();
        private readonly object _lock = new object();
        private int _lastId = 5000;

        /// <summary>
        /// Uploads kept in the folder by an earlier run are taken up again, and new ids follow
        /// theirs.
        /// </summary>
        public BackEnd(Seed seed, string uploadsFolder)
        {
            Seed = seed;
            _uploadsFolder = Directory.CreateDirectory(uploadsFolder).FullName;
            foreach (var path in Directory.GetFiles(_uploadsFolder, "file.json", SearchOption.AllDirectories))
            {
                var upload = JsonSerializer.Deserialize<Upload>(File.ReadAllText(path), Seed.Json);
                _uploads.Add(upload);
                var ids = Sections(upload.File?.Sections).SelectMany(s => (s.Answers ?? new Result_Answer[0]).Select(a => a.Answer_Id).Append(s.Data_Section_Id));
                _lastId = ids.Append(upload.File_Id).Append(_lastId).Max();
            }
        }

        /// <summary>
        /// A wrong login, or none, is answered with an account of status 3 (wrong credentials). A
        /// login from a device gives the account that device's key, which the reply carries (the app
        /// keeps it as the account's Device_Key and sends it with a lookup).
        /// </summary>
        public Account ValidateAccount(string user, string password, string deviceKey = null)
        {
            var account = Seed.Accounts.FirstOrDefault(a => a.User_Login == user && a.User_Password == password);
            if (account != null && !string.IsNullOrEmpty(deviceKey))
            {
                account.Device_Key = deviceKey;
            }
            return account ?? new Account { Status_Id = 3 };
        }

        private Account Active(string user, string password) => ValidateAccount(user, password) is { Status_Id: 1 } account ? account : null;

        public string GetSysConfig(string user, string password, string key) =>
            Active(user, password) != null && Seed.SysConfig.TryGetValue(key ?? "", out var value) ? value : "";

        public int[] FormIds(string user, string password, DateTime since, int[] held = null) =>
            New(user, password, since, Seed.Forms.Select(f => (f.Item.Form_Id, f.Item.Business_Id, f.Time_Stamp)), held);

        public int[] CatalogIds(string user, string password, DateTime since, int[] held = null) =>
            New(user, password, since, Seed.Catalogs.Select(c => (c.Item.Catalog_Id, c.Item.Business_Id, c.Time_Stamp)), held);

        public int[] ListIds(string user, string password, DateTime since) =>
            New(user, password, since, Seed.Lists.Select(l => (l.List.Group_Id, l.List.Business_Id, l.List.Time_Stamp)));

        public int[] EntityIds(string user, string password, DateTime since, IEnumerable<Base_Entity> entities) =>
            New(user, password, since, entities.Select(e => (e.Entity_Id, e.Business_Id, e.Time_Stamp)));

        public T[] FindEntities<T>(string user, string password, DateTime since, List<T> entities) where T : Base_Entity
        {
            var ids = EntityIds(user, password, since, entities);
            return entities.Where(e => ids.Contains(e.Entity_Id)).ToArray();
        }

        /// <summary>
        /// New: changed since the last request, or (forms and catalogs, which the app asks for after
        /// recording its sync time) not among those the device holds.
        /// </summary>
        private int[] New(string user, string password, DateTime since, IEnumerable<(int Id, int Business, DateTime Stamp)> items, int[] held = null)
        {
            var account = Active(user, password);
            return account == null ? new int[0] : items.Where(x => x.Business == account.Business_Id && (x.Stamp > since || held != null && !held.Contains(x.Id))).Select(x => x.Id).ToArray();
        }

        /// <summary>
        /// An unknown form, or one of another business, comes back with Form_Id 0, which the app
        /// takes as deleted. Attachments come as their details only; GetAttachment gives the bytes.
        /// </summary>
        public Form_Definition GetForm(string user, string password, int formId) =>
            OfBusiness(user, password, Seed.Forms.Select(f => f.Item), f => f.Form_Id == formId, f => f.Business_Id) ?? new Form_Definition();

        public Form_Catalog GetCatalog(string user, string password, int catalogId) =>
            OfBusiness(user, password, Seed.Catalogs.Select(c => c.Item), c => c.Catalog_Id == catalogId, c => c.Business_Id) ?? new Form_Catalog();

        /// <summary>
        /// The list comes without its items (Items is null), so the app asks GetListItems for them.
        /// </summary>
        public Option_List GetList(string user, string password, int listId) =>
            OfBusiness(user, password, Seed.Lists.Select(l => l.List), l => l.Group_Id == listId, l => l.Business_Id) ?? new Option_List();

        public Option_Item[] GetListItems(string user, string password, int listId) =>
            GetList(user, password, listId).Group_Id > 0 ? Seed.Lists.First(l => l.List.Group_Id == listId).Items : new Option_Item[0];

        public Form_Attachment GetAttachment(string user, string password, int formId, int attachmentId)
        {
            var form = GetForm(user, password, formId);
            var found = (form.Attachments ?? new Form_Attachment[0])
                .Concat((form.Sections ?? new Form_Section[0]).SelectMany(s => (s.Attachments ?? new Form_Attachment[0])
                    .Concat((s.Questions ?? new Form_Question[0]).SelectMany(q => q.Attachments ?? new Form_Attachment[0]))))
                .FirstOrDefault(a => a.Attachment_Id == attachmentId);
            if (found == null || !Seed.AttachmentFiles.TryGetValue(attachmentId, out var file))
            {
                return new Form_Attachment();
            }
            return new Form_Attachment
            {
                Attachment = File.ReadAllBytes(Path.Combine(Seed.Folder, file)),
                Attachment_Id = found.Attachment_Id,
                Attachment_Settings = found.Attachment_Settings,
                Attachment_Title = found.Attachment_Title,
                Business_Id = found.Business_Id,
                Form_Id = found.Form_Id,
                Question_Id = found.Question_Id,
                Status_Id = found.Status_Id,
                Type_Id = found.Type_Id
            };
        }

        /// <summary>
        /// The lookup service's reply (the JSON the app reads) for an asset's tag: the question
        /// named by name gets the asset's name, the one named by reference its reference number. An
        /// unknown tag, an asset of another business or a wrong login finds nothing.
        /// </summary>
        public object LookupAsset(string user, string password, string code, int name, int reference)
        {
            var asset = OfBusiness(user, password, Seed.Assets, a => string.Equals(a.Entity_Code, code, StringComparison.OrdinalIgnoreCase), a => a.Business_Id);
            var found = asset == null ? new (int, string)[0] : new[] { (name, asset.Entity_Name), (reference, asset.Reference_Number) };
            return new { Status_Id = 1, Elements = found.Where(x => x.Item1 > 0 && x.Item2 != null).Select(x => new { Element_Id = x.Item1, Element_Result = x.Item2 }).ToArray() };
        }

        private T OfBusiness<T>(string user, string password, IEnumerable<T> items, Func<T, bool> match, Func<T, int> business) where T : class
        {
            var account = Active(user, password);
            return account == null ? null : items.FirstOrDefault(x => match(x) && business(x) == account.Business_Id);
        }

        /// <summary>
        /// A new server file for the form; 0 for a refused login.
        /// </summary>
        public int OpenResultFile(string user, string password, int formId)
        {
            var account = Active(user, password);
            if (account == null)
            {
                return 0;
            }
            lock (_lock)
            {
                var upload = new Upload { File_Id = ++_lastId, Form_Id = formId, Account_Id = account.Account_Id };
                _uploads.Add(upload);
                Save(upload);
                return upload.File_Id;
            }
        }

        /// <summary>
        /// Stores the file's text under its open server file, giving each section (sub-sections
        /// too) and answer without a server id a new one; those that have one keep it. Returns one
        /// id bag for each, or none when the login or file is unknown.
        /// </summary>
        public Data_Id_Bag[] SetResultFile(string user, string password, Result_File file)
        {
            lock (_lock)
            {
                var upload = Find(user, password, file.Data_File_Id);
                if (upload == null)
                {
                    return new Data_Id_Bag[0];
                }
                var bags = new List<Data_Id_Bag>();
                foreach (var section in Sections(file.Sections))
                {
                    section.Data_Section_Id = section.Data_Section_Id > 0 ? section.Data_Section_Id : ++_lastId;
                    bags.Add(new Data_Id_Bag { Client_Id = section.Client_Data_Section_Id, Data_Type = "[S]", Server_Id = section.Data_Section_Id });
                    foreach (var answer in section.Answers ?? new Result_Answer[0])
                    {
                        answer.Answer_Id = answer.Answer_Id > 0 ? answer.Answer_Id : ++_lastId;
                        answer.Data_Section_Id = section.Data_Section_Id;
                        bags.Add(new Data_Id_Bag { Client_Id = answer.Client_Data_Answer_Id, Data_Type = "[A]", Server_Id = answer.Answer_Id });
                    }
                }
                upload.File = file;
                Save(upload);
                return bags.ToArray();
            }
        }

        /// <summary>
        /// Writes an answer's photo beside its file; 0 (refused) for an unknown login, file or
        /// answer.
        /// </summary>
        public int FilePost(string user, string password, int fileId, int answerId, byte[] bytes)
        {
            lock (_lock)
            {
                var upload = Find(user, password, fileId);
                if (upload == null || !Sections(upload.File?.Sections).Any(s => (s.Answers ?? new Result_Answer[0]).Any(a => a.Answer_Id == answerId)))
                {
                    return 0;
                }
                var extension = bytes.Take(4).SequenceEqual(new byte[] { 0x89, 0x50, 0x4E, 0x47 }) ? ".png" : bytes.Take(2).SequenceEqual(new byte[] { 0xFF, 0xD8 }) ? ".jpg" : ".bin";
                var path = Path.Combine(_uploadsFolder, fileId.ToString(), answerId + extension);
                File.WriteAllBytes(path, bytes);
                upload.Photos.RemoveAll(x => x.Answer_Id == answerId);
                upload.Photos.Add(new Photo { Answer_Id = answerId, Path = path, Length = bytes.Length });
                Save(upload);
                return 1;
            }
        }

        public int CloseResultFile(string user, string password, int fileId)
        {
            lock (_lock)
            {
                var upload = Find(user, password, fileId);
                if (upload == null)
                {
                    return 0;
                }
                upload.Closed = true;
                Save(upload);
                return 1;
            }
        }

        public List<Upload> ListUploads()
        {
            lock (_lock)
            {
                return _uploads.ToList();
            }
        }

        private Upload Find(string user, string password, int fileId)
        {
            var account = Active(user, password);
            return account == null ? null : _uploads.FirstOrDefault(u => u.File_Id == fileId && u.Account_Id == account.Account_Id);
        }

        private static IEnumerable<Result_Section> Sections(IEnumerable<Result_Section> sections) =>
            (sections ?? new Result_Section[0]).SelectMany(s => new[] { s }.Concat(Sections(s.SubSections)));

        private void Save(Upload upload)
        {
            var folder = Directory.CreateDirectory(Path.Combine(_uploadsFolder, upload.File_Id.ToString())).FullName;
            File.WriteAllText(Path.Combine(folder, "file.json"), JsonSerializer.Serialize(upload, Seed.Json));
        }
    }

    public class Upload
    {
        public int File_Id { get; set; }
        public int Form_Id { get; set; }
        public int Account_Id { get; set; }
        public bool Closed { get; set; }
        public Result_File File { get; set; }
        public List<Photo> Photos { get; set; } = new List<Photo>();
    }

    public class Photo
    {
        public int Answer_Id { get; set; }
        public string Path { get; set; }
        public int Length { get; set; }
    }
}
