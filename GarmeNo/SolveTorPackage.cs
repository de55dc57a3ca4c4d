/*
 * Stores one static Visual Studio Package and exposes it as the shared IServiceProvider.
 */
using System;
using Microsoft.VisualStudio.Shell;

namespace GarmeNo
{
  public class SolveTorPackage
  {
   
    public static Package Package { get; set; }
  }

  public static class SolveTorServiceProvider
  {
    public static IServiceProvider ServiceProvider
    {
      // Returns null until Package is assigned.
      get { return SolveTorPackage.Package; }
    }
  }
}
