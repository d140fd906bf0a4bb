namespace GarveRen.Interfaces
{
    /// <summary>
    /// Interface IShareManager
    /// </summary>
    public interface IShareManager
    {
        /// <summary>
        /// Shares a screenshot of the current screen.
        /// </summary>
        void ShareScreenShot();
    }
}
