using System.Collections.Generic;
using System.Linq;
using dalvaNex.Entities;

namespace velterio.Services.Database
{
    /// <summary>
    /// Gives a question its option lists: the list itself, then its parent lists up to the root.
    /// A list the account does not hold comes back with Id -1 and no items.
    /// </summary>
    public class EntityGetter
    {
        private readonly EntityReadRepository _entityReadRepository;

        public EntityGetter(EntityReadRepository entityReadRepository)
        {
            _entityReadRepository = entityReadRepository;
        }

        public List<BaseEntityGroup> GetEntityLists(string baseString, int listId, int accountId)
        {
            var lists = new List<BaseEntityGroup>();
            var nextId = listId;
            while (nextId > 0 && lists.All(x => x.Id != nextId))
            {
                var list = _entityReadRepository.TryGetOptionList(accountId, nextId);
                if (list.HasNoValue)
                {
                    lists.Add(new BaseEntityGroup { Id = -1, Items = new List<BaseEntity>() });
                    break;
                }
                lists.Add(list.Value);
                nextId = list.Value.Parent_Group_Id;
            }
            return lists;
        }

        /// <summary>
        /// The question's ORDERBY setting: Name, Code or Score; anything else keeps the list's index order.
        /// </summary>
        public IEnumerable<BaseEntity> OrderOptionListItems(IEnumerable<BaseEntity> items, string orderBy)
        {
            switch ((orderBy ?? "").Trim().ToUpperInvariant())
            {
                case "NAME": return items.OrderBy(x => x.Entity_Name);
                case "CODE": return items.OrderBy(x => x.Entity_Code);
                case "SCORE": return items.OrderBy(x => x.Entity_Score);
                default: return items.OrderBy(x => x.Entity_Index);
            }
        }
    }
}
