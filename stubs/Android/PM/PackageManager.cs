// Stand-in for Android.Content.PM.PackageManager and PackageInfo (Mono.Android): knows the one
// package installed here, the app's own, and reports its version name.
using System;

namespace Android.Content.PM
{
    public class PackageManager
    {
        private readonly PackageInfo _ownPackage;

        internal PackageManager(PackageInfo ownPackage)
        {
            _ownPackage = ownPackage;
        }

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            if (packageName != _ownPackage.PackageName)
                throw new ArgumentException($"Package '{packageName}' is not installed.", nameof(packageName));
            return _ownPackage;
        }
    }

    public class PackageInfo
    {
        internal PackageInfo(string packageName, string versionName)
        {
            PackageName = packageName;
            VersionName = versionName;
        }

        public string PackageName { get; }

        public string VersionName { get; }
    }
}
