/*
 * Maps a file name to a full local path; FileHelper implements it.
 */
namespace AlsaTor.Data
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
    }
}
