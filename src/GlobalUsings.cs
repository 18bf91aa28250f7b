global using PackageType = NetPackage.NetPackageManager.PackageType;
