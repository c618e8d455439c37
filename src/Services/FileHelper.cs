/*
 * DependencyService implementation that joins a file name to the local application-data folder,
 * creating that folder if missing; on Linux that folder follows XDG_DATA_HOME.
 */
using System;
using System.IO;
using AlsaTor.Data;
using Xamarin.Forms;

[assembly: Dependency(typeof(AlsaTor.Services.FileHelper))]
namespace AlsaTor.Services
{
    public class FileHelper : IFileHelper
    {
        public string GetLocalFilePath(string filename)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            return Path.Combine(folder, filename);
        }
    }
}
