#pragma warning disable 1591

namespace MelroRio.Client {
	
	public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant {
		
		public Resource() : 
				base() {
		}
	}
}
#pragma warning restore 1591
