/*
 * Supplies the iOS Facebook implementation to the shared loader, creating its component if none
 * exists yet.
 */
using FB;
namespace Facebook
{
	public class IOSFacebookLoader : CompiledFacebookLoader
	{
		protected override IFacebook fb
		{
			get
			{
				return FBComponentFactory.GetComponent<IOSFacebook>(IfNotExist.AddNew);
			}
		}
	}
}
