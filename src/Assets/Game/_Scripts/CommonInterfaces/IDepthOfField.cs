namespace Pelnevia.CommonInterfaces
{
	/// <summary>
	/// Depth of field effect whose focus distance the camera sets
	/// </summary>
	public interface IDepthOfField
	{
		/// <summary>
		/// Called by the camera with the distance at which the effect keeps objects in focus.
		/// </summary>
		void SetDOFFocalDistance(float distance);
	}
}
