/*
 * Turns JSON request files in a relative Requests folder into SAP inventory counting updates. Each
 * run scans the folder and reads three numbers from each file name. For each number triple it
 * keeps only the newest file and moves older copies to Ignored. The remaining files are grouped by
 * DocEntry. Each group's files are synced in creation order into one object loaded from
 * DocumentsRepository, and that object is sent back once. Each file is first copied into
 * Processing under a run-specific name; when the group ends, the original moves to Done on success
 * or to Error on failure.
 */
using CYVAVO.JobSchedulerTemplate.Data.Repositories.SAP;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.DTOs;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Helper;
using CYVAVO.JobSchedulerTemplate.InventoryCountingModule.Interfaces;
using Hangfire;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace seltetor.WebApi
{
    public class UpdateInventoryCountingJob : IUpdateInventoryCountingJob
    {
        private readonly ILogger<UpdateInventoryCountingJob> _logger;
        private readonly IInventoryCountingSyncService _inventoryCountingSyncService;
        private readonly DocumentsRepository _documentsRepository;
        /// <summary>
        /// These paths are relative, so they resolve against the process's current working
        /// directory and not against the application folder.
        /// </summary>
        private readonly string _requestFolder = "Requests";
        private readonly string _ignoredFolder = Path.Combine("Requests", "Ignored");
        private readonly string _doneFolder = Path.Combine("Requests", "Done");
        private readonly string _errorFolder = Path.Combine("Requests", "Error");
        private readonly string _processingFolder = Path.Combine("Requests", "Processing");

        public UpdateInventoryCountingJob(
            ILogger<UpdateInventoryCountingJob> logger,
            DocumentsRepository documentsRepository,
            IInventoryCountingSyncService inventoryCountingSyncService)
        {
            _logger = logger;
            _documentsRepository = documentsRepository;
            _inventoryCountingSyncService = inventoryCountingSyncService;
        }

        /// <summary>
        /// Only one execution at a time is allowed, waiting up to 10 seconds for the lock. With
        /// zero retry attempts and Delete, any exception that escapes RunAsync deletes that job run
        /// instead of retrying it. Failures inside the per-DocEntry loop are caught, so only the
        /// setup, scan and duplicate steps can end the run this way.
        /// </summary>
        [DisableConcurrentExecution(10)]
        [AutomaticRetry(Attempts = 0, LogEvents = false, OnAttemptsExceeded = AttemptsExceededAction.Delete)]
        public async Task RunAsync()
        {
            // The first eight characters of a GUID tag every log line of this run and prefix the
            // Processing copies, so copies from different runs get different names.
            var runId = Guid.NewGuid().ToString().Substring(0, 8);
            _logger.LogInformation($"[{runId}] [START] UpdateInventoryCountingJob started");

            // Ensure directories exist
            Directory.CreateDirectory(_requestFolder);
            Directory.CreateDirectory(_ignoredFolder);
            Directory.CreateDirectory(_doneFolder);
            Directory.CreateDirectory(_errorFolder);
            Directory.CreateDirectory(_processingFolder);
            _logger.LogInformation($"[{runId}] [INIT] Required directories ensured");

            // Get all JSON files in the request folder, excluding processing files
            var allJsonFiles = Directory.GetFiles(_requestFolder, "*.json").Where(f => !f.Contains("Processing")).ToList();
            _logger.LogInformation($"[{runId}] [SCAN] Found {allJsonFiles.Count} JSON files in the request folder");

            // Regex to extract DocEntry, CounterType, and CounterId from file names
            var pattern = new Regex(@"_(\d+)_(\d+)_(\d+)\.json$");

            // For example, "count_12_1_7.json" yields DocEntry 12, CounterType 1 and CounterId 7.
            // Names without this suffix stay in Requests untouched. A digit run too large for int
            // makes int.Parse throw here, outside the per-group try, so the whole run ends.
            var parsedFiles = allJsonFiles
                .Select(f => new { Path = f, Match = pattern.Match(Path.GetFileName(f)) })
                .Where(x => x.Match.Success)
                .Select(x => new
                {
                    x.Path,
                    DocEntry = int.Parse(x.Match.Groups[1].Value),
                    CounterType = int.Parse(x.Match.Groups[2].Value),
                    CounterId = int.Parse(x.Match.Groups[3].Value),
                    Created = File.GetCreationTimeUtc(x.Path)
                }).ToList();
            _logger.LogInformation($"[{runId}] [PARSE] {parsedFiles.Count} valid files matching the expected naming pattern");

            // Remove duplicate files (keep only the latest for each DocEntry, CounterId, CounterType)
            var cleanedFiles = parsedFiles
                .GroupBy(x => new { x.DocEntry, x.CounterType, x.CounterId })
                .Select(g =>
                {
                    // The newest file is picked by creation time. If two files for 12_1_7 were
                    // created at 09:00 and 09:05, the 09:00 file moves to Ignored and replaces any
                    // file of the same name there. When times are equal, the stable sort keeps the
                    // first one in scan order.
                    var newest = g.OrderByDescending(x => x.Created).First();
                    // Move all but the newest to the ignored folder
                    foreach (var dup in g.Where(x => x != newest).ToList())
                    {
                        var dest = Path.Combine(_ignoredFolder, Path.GetFileName(dup.Path));
                        File.Move(dup.Path, dest, true);
                        _logger.LogInformation($"[{runId}] [DUPLICATE] Moved duplicate file {dup.Path} to {dest}");
                    }
                    return newest;
                }).ToList();
            // The duplicate moves happen while ToList runs the Select, so they are finished before
            // any grouping starts.
            _logger.LogInformation($"[{runId}] [CLEANUP] {cleanedFiles.Count} unique files remaining after duplicate removal");

            // Group files by DocEntry for batch processing
            var groupedFiles = cleanedFiles.GroupBy(x => x.DocEntry);
            // groupedFiles is a deferred query, so Count() and the foreach each regroup
            // cleanedFiles. This is harmless because cleanedFiles is an already materialized list.
            _logger.LogInformation($"[{runId}] [GROUPING] Grouped into {groupedFiles.Count()} sets by DocEntry");

            foreach (var group in groupedFiles)
            {
                // All files in this group write into one SAP object, which is saved once after the
                // loop.
                var groupDocEntry = group.Key;
                _logger.LogInformation($"[{runId}] [PROCESS] Processing DocEntry {groupDocEntry} with {group.Count()} file(s)");

                // Copy files to processing folder with unique names
                var copiedFiles = new List<(string originalPath, string processingPath)>();
                // A load, read, parse or sync failure is handled as a failed save: this group's
                // copied files go to Error and the other groups go on.
                try
                {
                    // Load the InventoryCounting object for this DocEntry
                    var inventoryCounting = _documentsRepository.CreateInventoryCountingObject(groupDocEntry);

                    // Oldest first, so each later file is synced after the earlier ones for the
                    // same DocEntry.
                    foreach (var file in group.OrderBy(x => x.Created))
                    {
                        var fileName = Path.GetFileName(file.Path);
                        var processingPath = Path.Combine(_processingFolder, runId + "_" + fileName);
                        File.Copy(file.Path, processingPath, true);
                        // The pair is recorded before the file is read, so a read or parse failure
                        // still moves this file to Error. Files the loop has not reached yet stay
                        // in Requests for the next run.
                        copiedFiles.Add((file.Path, processingPath));
                        _logger.LogInformation($"[{runId}] [READ] Loading file {Path.GetFileName(file.Path)} (DocEntry: {file.DocEntry}, CounterId: {file.CounterId}, CounterType: {file.CounterType})");

                        // Deserialize the JSON file to InventoryCountingDTO
                        var json = await File.ReadAllTextAsync(processingPath);
                        // A null naming policy with case-insensitive matching binds JSON names to
                        // DTO properties regardless of case. The EnumConverter instances handle
                        // the four SAP enum types.
                        var counting = JsonSerializer.Deserialize<InventoryCountingDTO>(
                            json,
                            new JsonSerializerOptions
                            {
                                PropertyNamingPolicy = null,
                                PropertyNameCaseInsensitive = true,
                                Converters =
                                {
                                    new EnumConverter<SAPbobsCOM.BoYesNoEnum>(),
                                    new EnumConverter<SAPbobsCOM.CounterTypeEnum>(),
                                    new EnumConverter<SAPbobsCOM.CountingTypeEnum>(),
                                    new EnumConverter<SAPbobsCOM.MultipleCounterRoleEnum>()
                                }
                            });

                        // Sync the DTO to the SAP object
                        _inventoryCountingSyncService.Sync(inventoryCounting, counting);
                        _logger.LogInformation($"[{runId}] [UPDATE] Updated InventoryCounting object from file (DocEntry: {file.DocEntry}, CounterId: {file.CounterId}, CounterType: {file.CounterType})");
                    }

                    // The send happens only after every file in the group has synced. One failing
                    // file therefore stops the send for the whole DocEntry.
                    _logger.LogInformation($"[{runId}] [SEND] Sending updated InventoryCounting {groupDocEntry} to SAP");
                    // Update the InventoryCounting in SAP
                    _documentsRepository.updateInventoryCounting(inventoryCounting);

                    // On success, move all copied files to Done and delete from processing
                    foreach (var (originalPath, processingPath) in copiedFiles)
                    {
                        // The Done name has no run prefix, so a later file with the same name
                        // overwrites an earlier one in Done.
                        File.Delete(processingPath);
                        var doneFilePath = Path.Combine(_doneFolder, Path.GetFileName(originalPath));
                        File.Move(originalPath, doneFilePath, true);
                        _logger.LogInformation($"[{runId}] [DONE] Successfully processed and moved file {originalPath}");
                    }
                    _logger.LogInformation($"[{runId}] [SUCCESS] Successfully updated InventoryCounting {groupDocEntry}");
                }
                catch (Exception ex)
                {
                    // If loading the object fails, copiedFiles is still empty and the group's
                    // files stay in Requests. Otherwise only the files copied so far move to
                    // Error.
                    _logger.LogError(ex, $"[{runId}] [ERROR] Failed to update InventoryCounting {groupDocEntry}");
                    // On error, move all copied files to Error and delete from processing
                    foreach (var (originalPath, processingPath) in copiedFiles)
                    {
                        File.Delete(processingPath);
                        var errorFilePath = Path.Combine(_errorFolder, Path.GetFileName(originalPath));
                        File.Move(originalPath, errorFilePath, true);
                        _logger.LogWarning($"[{runId}] [ERROR] Moved failed file {originalPath} to {errorFilePath}, deleted {processingPath}");
                    }
                }
            }
            // A failed group is logged, and the run still reaches this line.
            _logger.LogInformation($"[{runId}] [END] UpdateInventoryCountingJob completed");
        }
    }
}
