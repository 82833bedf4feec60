// Stand-in for the Android namespaces that the shared code imports and takes no type from.
// Empty namespaces exist only in source, so the app's project compiles this file itself.
namespace Android.App { }
namespace Android.Content { }
namespace Android.Content.Res { }
namespace Android.Net { }
namespace Android.Provider { }
