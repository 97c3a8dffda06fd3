namespace velterio.Common
{
    /// <summary>
    /// Base of the domain objects that carry a numeric id (accounts, sections, files, answers).
    /// </summary>
    public abstract class Entity
    {
        protected Entity(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }
}
