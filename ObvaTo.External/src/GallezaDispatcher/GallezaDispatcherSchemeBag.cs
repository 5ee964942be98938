/*
 * Pairs an ExternalScheme with a SchemeParamInfo list that the constructor creates empty, so the
 * list itself is never replaced.
 */
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.External.GallezaDispatcher {

	internal class GallezaDispatcherSchemeBag {

		internal ExternalScheme ExternalScheme { get; set; }
		internal List<SchemeParamInfo> SchemeParams { get; private set; }

		internal GallezaDispatcherSchemeBag() {
			SchemeParams = new List<SchemeParamInfo>();
		}
	}
}
