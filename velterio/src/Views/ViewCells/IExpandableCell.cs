namespace velterio.Views.ViewCells
{

    /// <summary>
    /// The interface that defines how we want a class to behave if it is expandable.
    /// </summary>
    public interface IExpandableCell
    {
        /// <summary>
        /// The method to toggle the visibility of the cell.
        /// </summary>
        /// <param name="newValue">TThe new value passed in, no value
        /// for newValue is passed in</param>
        void ToggleVisibility(bool? newValue = null);

        /// <summary>
        /// Value to check if we can expand the cell.
        /// </summary>
        bool CanExpand { get; }

        /// <summary>
        /// value to check if we have expanded the cell.
        /// </summary>
        bool IsExpanded { get; }
    }
}
