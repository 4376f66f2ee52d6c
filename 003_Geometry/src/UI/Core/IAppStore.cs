/*
 * Declares the in-app purchase of the premium pack, with a completion callback.
 */
using System;
namespace Geometry.UI.Core
{
	public interface IAppStore
	{
		void BuyPremiumPack (Action complete);
	}
}
