using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace RentaZo.NGTB.LegacyImport;

/// <summary>
/// A cross-process lock on a TermBase directory, held for the whole conversion, so two
/// overlapping runs cannot work on the same directory at once.
/// Acquisition is atomic (the lock file is created exclusively), and disposing the lock
/// deletes the lock file.
/// </summary>
public sealed class ConversionLock : IDisposable
{
    /// <summary>
    /// Null once disposed, so a second Dispose does nothing.
    /// </summary>
    private FileStream? _stream;
    private readonly string _lockPath;

    private ConversionLock(FileStream stream, string lockPath)
    {
        _stream = stream;
        _lockPath = lockPath;
    }

    /// <summary>Acquires the conversion lock for a TermBase directory.</summary>
    /// <exception cref="ConversionLockHeldException">Another conversion holds the lock.</exception>
    public static ConversionLock Acquire(string directory)
    {
        // An empty path is rejected with the same exception as null.
        if (string.IsNullOrEmpty(directory))
        {
            throw new ArgumentNullException(nameof(directory));
        }
        if (!Directory.Exists(directory))
        {
            throw new DirectoryNotFoundException(directory);
        }

        string lockPath = Path.Combine(directory, LegacyFormat.LockFile);
        FileStream stream;
        try
        {
            // CreateNew fails if the file already exists, which makes creation the atomic
            // test-and-set; FileShare.None also blocks other opens while the stream is held.
            stream = new FileStream(lockPath, FileMode.CreateNew, FileAccess.Write, FileShare.None);
        }
        catch (IOException e)
        {
            // Any IOException here is treated as the lock being held, including a stale file left
            // by a crashed process.
            throw new ConversionLockHeldException(directory, lockPath, e);
        }

        // Diagnostic only; failure to write it must not fail the acquisition.
        try
        {
            byte[] header = Encoding.UTF8.GetBytes(
                $"pid={Process.GetCurrentProcess().Id} started={DateTime.UtcNow:O}\n");
            stream.Write(header, 0, header.Length);
            stream.Flush();
        }
        catch
        {
        }

        // The stream stays open for the lock's lifetime; the open handle is what holds the lock.
        return new ConversionLock(stream, lockPath);
    }

    public void Dispose()
    {
        FileStream? stream = _stream;
        if (stream is null)
        {
            return;
        }
        // Cleared before disposing so a throw from Dispose cannot lead to a second release
        // attempt.
        _stream = null;
        try
        {
            stream.Dispose();
        }
        finally
        {
            try
            {
                // Deleted only after the handle is closed, because FileShare.None would otherwise
                // keep the file in use.
                File.Delete(_lockPath);
            }
            catch
            {
                // A leftover lock file is harmless: the OS-level lock is already released.
            }
        }
    }
}

/// <summary>
/// Thrown when another conversion holds the lock on a TermBase directory.
/// </summary>
public sealed class ConversionLockHeldException : Exception
{
    public ConversionLockHeldException(string directory, string lockPath, Exception inner)
        : base($"Another conversion is in progress for '{directory}'. " +
               $"If this is a stale lock from a crashed process, delete '{lockPath}' and retry.", inner)
    {
        Directory = directory;
        LockPath = lockPath;
    }

    public string Directory { get; }

    public string LockPath { get; }
}
