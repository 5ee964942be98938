/*
 * Runs a background worker that repeatedly finds pending system-to-user email messages that carry
 * report files, groups them per recipient into one letter, builds the attachments (either separate
 * files or one zip archive), sends the letter, and records the result with a retry count. Start
 * and Stop control the worker thread under a write lock. Each cycle of Worker_Work opens its own
 * database and unit of work and processes batches only on the node configured for common tasks. It
 * reads messages oldest first and keeps reading while a batch comes back full. Each outcome is
 * written through the SetError overloads, which commit immediately.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.XtraReports.UI;
using Ionic.Zip;
using MimeKit;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.DataService {
	class MailingEmailServiceTask {
		#region Private Fields
		/// <summary>
		/// Batch size of the message query; the outer do-loop asks for another batch only when the
		/// previous one returned exactly this many rows.
		/// </summary>
		private const int partCount = 100;
		/// <summary>
		/// Once a message has been stamped this many times, SetErrorInternal marks it done even
		/// when a retry would be allowed.
		/// </summary>
		private const int maxRetryCount = 3;
		/// <summary>
		/// A message already stamped with SentTime becomes eligible again only after this pause;
		/// for example, a failure stamped at 10:00 is picked up again after 10:15.
		/// </summary>
		private static readonly TimeSpan retryInterval = TimeSpan.FromMinutes(15);
		#endregion
		#region Public Properties
		private VspThread Worker { get; set; }
		/// <summary>
		/// Used only for the pause between cycles, so setting it from elsewhere ends the pause
		/// early.
		/// </summary>
		internal ManualResetEventSlim WaitHandle { get; private set; }
		/// <summary>
		/// Recursive lock taken in write mode by Start and Stop so that thread start and abort
		/// cannot interleave.
		/// </summary>
		private readonly VspLockerSlim Locker = new VspLockerSlim(nameof(MailingEmailServiceTask), LockRecursionPolicy.SupportsRecursion);
		#endregion
		#region Construct & Destruct
		/// <summary>
		/// Only wires up the worker thread; nothing runs until Start is called.
		/// </summary>
		internal MailingEmailServiceTask() {
			WaitHandle = new ManualResetEventSlim(false);
			Worker = new VspThread();
			Worker.ThreadName = nameof(MailingEmailServiceTask);
			Worker.Priority = ThreadPriority.BelowNormal;
			Worker.Work += Worker_Work;
			Worker.Complete += Worker_Complete;
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// A stop that was not requested through cancellation is logged as an error, and a
		/// requested stop is logged at debug level.
		/// </summary>
		private void Worker_Complete(object sender, VspThreadCompleteEventArgs e) {
			if (!e.IsCanceled) {
				Program.Log.Write(VspLogMessageType.Error, $"Внеплановая остановка задачи \"{Worker.ThreadName}\".", e.Error);
			} else {
				Program.Log.Write(VspLogMessageType.Debug, $"Остановка задачи \"{Worker.ThreadName}\".", e.Error);
			}
		}
		#endregion
		#region Internal Methods
		/// <summary>
		/// Starts the worker thread with no argument and passes it the cancellation token.
		/// </summary>
		internal void Start(CancellationToken cancellationToken) {
			using (LockTicket.Create(Locker, LockTypeEnum.Write)) {
				Worker.Run(null, cancellationToken);
			}
		}

		internal void Stop() {
			using (LockTicket.Create(Locker, LockTypeEnum.Write)) {
				Worker.Abort();
			}
		}
		#endregion
		#region Event Handlers

		/// <summary>
		/// Main service loop. It runs until cancellation, and every exception other than a cancel
		/// is logged and followed by the normal pause.
		/// </summary>
		private void Worker_Work(object sender, VspThreadWorkEventArgs e) {
			// Pause between cycles in milliseconds: 1 s in debug builds, 10 s otherwise.
			int watchDogServiceTimeoutValue = VspGlobal.IsDebug ? 1000 : 10000;
			uint? watchDogServiceTimeout = null;

			int? timeout = null;
			while (!e.Cancel) {
				// The watchdog line is written on the first pass and then at most once every 60000
				// ticks of elapsed time.
				if (watchDogServiceTimeout == null || VspCommonHelper.GetTickCountDiff(watchDogServiceTimeout.Value) >= 60000) {
					watchDogServiceTimeout = VspCommonHelper.GetTickCount();
					Program.Log.Write(VspLogMessageType.Debug, $"Watch dog service: \"{Worker.ThreadName}\".");
				}

				try {
					// The first pass runs at once. Later passes wait for the timeout set at the
					// end of the previous cycle, and the token lets cancellation interrupt the
					// wait.
					if (timeout != null) {
						WaitHandle.Wait(timeout.Value, e.CancellationToken);
						timeout = null;
					}

					// A fresh database and unit of work are created for each cycle and disposed
					// when the cycle's try block ends.
					using var database = new Data.VspDatabase(Data.VspDataHelper.GetConnectionProvider(Data.VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource, null), DevExpress.Xpo.DB.AutoCreateOption.SchemaOnly, true), Data.DataLayerTypeEnum.ThreadSafe, Data.CachedTableCollection.Default, false);
					using var session = database.CreateUnitOfWork(false);
					// Nodes other than the configured common-task node do no mailing work. They
					// set the pause here because continue skips the assignment at the end of the
					// loop.
					if (Program.ServiceCore.SystemCommonProperties.CommonTasksSystemNode != Program.ServiceCore.SystemNode.Id) {
						timeout = watchDogServiceTimeoutValue;
						continue;
					}

					// Mailing properties of each recipient, kept across batches within one cycle
					// so that each user is loaded only once.
					var dictUserMailingProps = new Dictionary<int, UserPropertiesMailing>();

					var systemMailindProps = SystemPropertiesMailing.FromDb(session);

					var candidatesToSend = new Dictionary<int, DbMailingMessage>();
					var selectedToSend = new Dictionary<int, Tuple<DbMailingMessage, DbReportFile>>();
					bool ok;
					int userMaxFilesCount, userMaxFilesSize;
					DbMailingMessage[] mailingMessages;
					do {
						// When report email is disabled, the loop exits before any query runs.
						if (!systemMailindProps.ReportEmailEnable) {
							break;
						}

						var utcNow = DateTime.UtcNow;

						// Selects email messages from the system sender with id 0 to a user, that
						// are not done, never sent or past the retry pause, and that carry a
						// report file. They are ordered oldest first and limited to one batch.
						mailingMessages = session.Query<DbMailingMessage>().Where(c =>
							c.Type == (int)MailingMessageTypeEnum.Email &&
							c.SenderType == (int)MailingEndpointTypeEnum.System && c.SenderId == 0 && 
							c.RecipientType == (int)MailingEndpointTypeEnum.User && 
							c.IsDone == false && 
							(c.SentTime == null || c.SentTime.Value + retryInterval < utcNow) && 
							c.ContentType == (int)MailingMessageContentTypeEnum.ReportFile).OrderBy(c => c.CreateTime).Take(partCount).ToArray();
						if (mailingMessages.Length > 0) {
							// Only recipients not already cached are loaded. A recipient with no
							// matching user stays absent and fails below.
							int[] usersToLoad = mailingMessages.Select(c => c.RecipientId).Distinct().Where(c => !dictUserMailingProps.ContainsKey(c)).ToArray();
							if (usersToLoad.Length > 0) {
								foreach (DbUser dbUser in session.Query<DbUser>().Where(c => usersToLoad.Contains(c.Id)).ToArray()) {
									dictUserMailingProps[dbUser.Id] = UserPropertiesMailing.FromDb(session, dbUser);
								}
							}

							foreach (DbMailingMessage message in mailingMessages) {
								// A message earlier in the batch may have been merged and stamped
								// while it was being sent with an older message, so it is skipped
								// here.
								if (message.IsDone) {
									continue;
								}

								DateTime? sentTime = message.SentTime;
								// Also skips messages stamped earlier in this same pass, because
								// SetError sets SentTime to utcNow.
								if (sentTime != null && sentTime.Value + retryInterval >= utcNow) {
									continue;
								}

								UserPropertiesMailing userMailingProps;
								// Recipient problems are recorded with retry disallowed, so the
								// message is marked done at once.
								if (!dictUserMailingProps.TryGetValue(message.RecipientId, out userMailingProps)) {
									SetError(session, message, utcNow, ErrorEnum.CantGetRecipientUser, false, maxRetryCount);
									continue;
								}
								if (StringHelper.IsNullOrWhiteSpace(userMailingProps.User.Email)) {
									SetError(session, message, utcNow, ErrorEnum.NoEmailConfigured, false, maxRetryCount);
									continue;
								}
								if (!VspCommonHelper.IsCorrectEmail(userMailingProps.User.Email)) {
									SetError(session, message, utcNow, ErrorEnum.IncorrectRecipientEmail, false, maxRetryCount);
									continue;
								}

								// The user's limits can only narrow the system limits. For
								// example, with a user limit of 5 files and a system limit of 10,
								// the letter carries at most 5.
								userMaxFilesCount = userMailingProps.UseSystemProperties ? systemMailindProps.ReportEmailMaxFilesCount : Math.Min(userMailingProps.ReportEmailMaxFilesCount, systemMailindProps.ReportEmailMaxFilesCount);
								userMaxFilesSize = userMailingProps.UseSystemProperties ? systemMailindProps.ReportEmailMaxFilesSize : Math.Min(userMailingProps.ReportEmailMaxFilesSize, systemMailindProps.ReportEmailMaxFilesSize);

								candidatesToSend.Clear();
								selectedToSend.Clear();

								candidatesToSend.Add(message.Id, message);
								// Each pass collects merge partners into candidatesToSend,
								// validates them, and moves the valid ones into selectedToSend.
								do {
									ok = false;

									// Merging needs the message to allow it and room to remain.
									// Partners must have the same recipient and the same
									// MergeGroupId and must also allow merging.
									if (message.IsAllowMerge && (selectedToSend.Count + candidatesToSend.Count) < userMaxFilesCount) {
										// Partners are searched first in the batch already in
										// memory, excluding ids that are already held.
										DbMailingMessage[] mailingMessages1 = mailingMessages.Where(c => !c.IsDone && !selectedToSend.Keys.Contains(c.Id) && !candidatesToSend.Keys.Contains(c.Id) &&
											c.Type == (int)MailingMessageTypeEnum.Email &&
											c.SenderType == (int)MailingEndpointTypeEnum.System && c.SenderId == 0 &&
											c.RecipientType == (int)MailingEndpointTypeEnum.User && c.RecipientId == message.RecipientId &&
											(c.SentTime == null || c.SentTime < utcNow - retryInterval) &&
											c.ContentType == (int)MailingMessageContentTypeEnum.ReportFile &&
											c.IsAllowMerge == true && c.MergeGroupId == message.MergeGroupId).Take(userMaxFilesCount - selectedToSend.Count - candidatesToSend.Count).ToArray();
										// This is compared before the new candidates are added,
										// against the same count that was requested. A full result
										// means more partners may remain, so another selection
										// pass may run.
										if (mailingMessages1.Length == (userMaxFilesCount - selectedToSend.Count - candidatesToSend.Count)) {
											ok = true;
										}
										mailingMessages1.ForEach(c => candidatesToSend.Add(c.Id, c));

										// If room still remains, more partners are read from the
										// database, oldest first, again excluding ids that are
										// already held.
										if (selectedToSend.Count + candidatesToSend.Count < userMaxFilesCount) {
											DbMailingMessage[] mailingMessages2 = session.Query<DbMailingMessage>().Where(c => !c.IsDone && !selectedToSend.Keys.Contains(c.Id) && !candidatesToSend.Keys.Contains(c.Id) &&
												c.Type == (int)MailingMessageTypeEnum.Email &&
												c.SenderType == (int)MailingEndpointTypeEnum.System && c.SenderId == 0 &&
												c.RecipientType == (int)MailingEndpointTypeEnum.User && c.RecipientId == message.RecipientId &&
												(c.SentTime == null || c.SentTime < utcNow - retryInterval) &&
												c.ContentType == (int)MailingMessageContentTypeEnum.ReportFile &&
												c.IsAllowMerge == true && c.MergeGroupId == message.MergeGroupId).OrderBy(c => c.CreateTime).Take(userMaxFilesCount - selectedToSend.Count - candidatesToSend.Count).ToArray();
											if (mailingMessages2.Length == (userMaxFilesCount - selectedToSend.Count - candidatesToSend.Count)) {
												ok = true;
											}
											mailingMessages2.ForEach(c => candidatesToSend.Add(c.Id, c));
										}
									}

									// Report files for all candidates are loaded in one call,
									// keyed by ContentId.
									Dictionary<int, DbReportFile> dictDbReportFiles = session.GetObjectsByKeys<DbReportFile>(candidatesToSend.Select(c => c.Value.ContentId).ToArray(), true, true).ToDictionary(c => c.Id, c => c);
									DbReportFile dbReportFile;
									foreach (KeyValuePair<int, DbMailingMessage> candidateToSend in candidatesToSend) {
										// A missing report file is recorded with retry disallowed,
										// which also keeps it out of later partner searches
										// through the IsDone filters.
										if (!dictDbReportFiles.TryGetValue(candidateToSend.Value.ContentId, out dbReportFile)) {
											SetError(session, candidateToSend.Value, utcNow, ErrorEnum.CantGetReportContent, false, maxRetryCount);
											continue;
										}
										// Only reports tied to a measure scheme or equipment, with
										// a report task, with exactly one archive type and stored
										// in Flex format can be sent.
										if ((dbReportFile.MeasureSchemeId == null && dbReportFile.EquipId == null) || dbReportFile.ReportTaskId == null || ReportHelper.GetArchiveTypes((ReportDataSourceEnum)dbReportFile.DataSource).Count != 1 || dbReportFile.FileFormat != (int)FileFormatEnum.Flex) {
											SetError(session, candidateToSend.Value, utcNow, ErrorEnum.ReportContentIsNotSupported, false, maxRetryCount);
											continue;
										}
										selectedToSend.Add(candidateToSend.Key, new Tuple<DbMailingMessage, DbReportFile>(candidateToSend.Value, dbReportFile));
									}
									// Cleared so that the next pass validates only newly found
									// candidates.
									candidatesToSend.Clear();
								} while (selectedToSend.Count < userMaxFilesCount && ok);

								// Nothing valid means the triggering message itself failed
								// validation and was already stamped.
								if (selectedToSend.Count == 0) {
									continue;
								}

								ZipFile zipFile = null;
								List<Tuple<string, ContentType>> attachments = new List<Tuple<string, ContentType>>();
								try {
									attachments.Clear();

									string tempDocumentPath;
									string zipFileEntryName = null;
									ReportObjectBag reportObjectBag;
									ArchiveTypeEnum archiveType;
									List<MimeEntity> mimeEntities = new List<MimeEntity>();
									// The report task of the first selected file decides zipping,
									// file format, subject and name templates for the whole
									// letter.
									DbReportTask reportTask = selectedToSend.Values.First().Item2.ReportTaskId;

									long tempFilePathSize = 0;

									ContentType contentType;
									HashSet<string> usedFileNames = new HashSet<string>();

									// In zip mode the letter has a single attachment: a temp file
									// that the archive is saved to.
									if (reportTask.MailingAllowZip) {
										zipFile = new ZipFile(Encoding.UTF8);
										zipFileEntryName = Path.GetTempFileName();
										string[] mediaTypeParts = FileFormatInfo.GetMimeMediaTypeParts(FileFormatEnum.Zip);
										contentType = new ContentType(mediaTypeParts[0], mediaTypeParts[1]);
										contentType.Charset = "utf-8";
										contentType.Name = "Attachment.zip";
										attachments.Add(new Tuple<string, ContentType>(zipFileEntryName, contentType));
									}

									FileFormatInfo fileFormatInfo;
									// Falls back to Excel when the task has no mailing format or
									// an unknown one.
									if (!reportTask.MailingFileFormat.HasValue || !FileFormatInfo.Formats.TryGetValue((FileFormatEnum)reportTask.MailingFileFormat.Value, out fileFormatInfo)) {
										fileFormatInfo = FileFormatInfo.Formats[FileFormatEnum.Excel];
									}
									string[] mimeMediaTypeParts = FileFormatInfo.GetMimeMediaTypeParts(fileFormatInfo.Format);

									// Name templates per report object type; 0 is used when the
									// task has none.
									Dictionary<ReportTypeInfo, int> reportDocumentNameTemplateIds = new Dictionary<ReportTypeInfo, int>();
									reportDocumentNameTemplateIds[new ReportTypeInfo(ReportObjectTypeEnum.Equip, ReportTypeEnum.MeasureParSheet)] = reportTask.NameTemplateIdEqParSheet?.Id ?? 0;
									reportDocumentNameTemplateIds[new ReportTypeInfo(ReportObjectTypeEnum.MeasureScheme, ReportTypeEnum.MeasureParSheet)] = reportTask.NameTemplateIdMsParSheet?.Id ?? 0;

									// Holds only the messages that actually made it into the
									// letter. Only these receive the send result.
									HashSet<DbMailingMessage> dbMailingMessages = new HashSet<DbMailingMessage>();
									foreach (Tuple<DbMailingMessage, DbReportFile> selected in selectedToSend.Values) {
										// Index 0 exists because validation required exactly one
										// archive type.
										archiveType = ReportHelper.GetArchiveTypes((ReportDataSourceEnum)selected.Item2.DataSource)[0];
										reportObjectBag = ReportHelper.GetReportObjectBag(selected.Item2);
										ReportParameters reportParameters = new ReportParameters() {
											DbReportId = reportObjectBag.ReportBag.ReportId,
											ReportTableInfo = reportObjectBag.ReportBag.ReportTable,
											ReportObject = reportObjectBag.ReportObject,
											ArchiveType = archiveType,
											PeriodTimeStart = selected.Item2.TimeStart,
											PeriodTimeEnd = selected.Item2.TimeEnd,
											FileNameTemplateIds = reportDocumentNameTemplateIds,
											ReportType = reportObjectBag.ReportBag.Object != null ? (ReportHelper.ReportIsBase(reportObjectBag.ReportBag.Object) ? reportObjectBag.ReportBag.ReportTable != null ? reportObjectBag.ReportBag.ReportTable.ReportType : ReportTypeEnum.Base : (ReportTypeEnum)reportObjectBag.ReportBag.Object.ReportType) : ReportTypeEnum.Base
										};

										string reportDocumentName = ReportHelper.GetDocumentName(session, reportObjectBag, reportParameters);
										// usedFileNames keeps file names unique within one letter.
										string destReportDocumentFilePath = FileHelper.GetCorrectFilePath(null, $"{reportDocumentName}.{fileFormatInfo.DefaultFileExtention}", true, usedFileNames);
										usedFileNames.Add(destReportDocumentFilePath);

										MemoryStream exportReportStream;
										// Flex data is attached as stored. Any other format is
										// loaded into a report document and exported.
										if (fileFormatInfo.Format == FileFormatEnum.Flex) {
											exportReportStream = new MemoryStream(selected.Item2.Data);
										} else {
											using (XtraReport report = new XtraReport()) {
												using (MemoryStream ms = new MemoryStream(selected.Item2.Data)) {
													report.PrintingSystem.LoadDocument(ms);
												}

												exportReportStream = new MemoryStream();
												FileFormatInfo.ExportReport(report, fileFormatInfo.Format, exportReportStream);
												// Rewinds the stream so the zip entry or file copy
												// reads it from the start.
												exportReportStream.Position = 0;
											}
										}

										if (reportTask.MailingAllowZip) {
											// The archive is saved after each entry so that its
											// real size can be checked. An entry that pushes it
											// over the limit is removed and the archive is saved
											// again. The remaining selected messages stay
											// unstamped, so a later pass can pick them up.
											ZipEntry entry = zipFile.AddEntry(destReportDocumentFilePath, exportReportStream);
											zipFile.Save(zipFileEntryName);
											exportReportStream.Close();

											if (userMaxFilesSize < new FileInfo(zipFileEntryName).Length) {
												zipFile.RemoveEntry(entry);
												zipFile.Save(zipFileEntryName);
												break;
											}

											dbMailingMessages.Add(selected.Item1);
										} else {
											tempDocumentPath = Path.GetTempFileName();

											using (FileStream fileStream = File.Create(tempDocumentPath)) {
												// Running total of the separate attachments. For
												// example, with a 10 MB limit, files of 6 MB and 5
												// MB give 11 MB, so the second file is dropped and
												// adding stops.
												tempFilePathSize += exportReportStream.Length;
												exportReportStream.CopyTo(fileStream);
												fileStream.Flush();
												fileStream.Close();
												exportReportStream.Dispose();
											}

											if (userMaxFilesSize < tempFilePathSize) {
												FileHelper.TryDelete(tempDocumentPath);
												break;
											}

											contentType = new ContentType(mimeMediaTypeParts[0], mimeMediaTypeParts[1]);
											contentType.Charset = "utf-8";
											contentType.Name = destReportDocumentFilePath;
											attachments.Add(new Tuple<string, ContentType>(tempDocumentPath, contentType));

											dbMailingMessages.Add(selected.Item1);
										}
									}

									// If not even the first file fits, the triggering message gets
									// a size error with retry allowed. The finally block still
									// deletes the temp files.
									if ((reportTask.MailingAllowZip && zipFile.Count == 0) || (!reportTask.MailingAllowZip && attachments.Count == 0)) {
										SetError(session, message, utcNow, ErrorEnum.ReportContentSizeExceeded, true, maxRetryCount);
										continue;
									}

									foreach (Tuple<string, ContentType> attachment in attachments) {
										MimeEntity mimeEntity;
										using (FileStream fs = File.OpenRead(attachment.Item1)) {
											mimeEntity = MimeEntity.Load(attachment.Item2, fs);
										}
										mimeEntity.IsAttachment = true;
										mimeEntities.Add(mimeEntity);
									}

									string subject = reportTask.MailingSubject;
									string body = "<html><body>Здравствуйте!<br><br>Вы получили это письмо, так как подписаны на автоматическую рассылку сформированных отчетов.<br>Пожалуйста, не отвечайте на это письмо.<br></body></html>";

									// The send result is applied to every included message: Ok
									// marks them done, and a failure allows a retry until the
									// retry limit.
									ErrorEnum emailError = EmailHelper.SendEmail(systemMailindProps.Email, userMailingProps.User.Email, subject, body, true, default, mimeEntities.ToArray());
									SetError(session, dbMailingMessages, utcNow, emailError, emailError != ErrorEnum.Ok, maxRetryCount);
								} catch (Exception er) {
									// Cancellation is rethrown. Any other error stamps only the
									// triggering message, with retry allowed.
									if (VspCommonHelper.IsCancelException(er, e)) {
										throw;
									}

									SetError(session, message, utcNow, ErrorEnum.UnknownSendingEmailError, true, maxRetryCount);
									Program.Log.Write(VspLogMessageType.Debug, er.Message, er);
								} finally {
									// Deletes every temp file, including the zip archive path,
									// whether or not sending succeeded.
									attachments.ForEach(c => FileHelper.TryDelete(c.Item1));
								}
							}
						}
					} while (mailingMessages.Length == partCount);
				} catch (Exception ex) {
					// Cancellation ends the loop and reaches Worker_Complete. Lock timeouts are
					// logged as errors and other failures at debug level.
					if (VspCommonHelper.IsCancelException(ex, e)) {
						throw;
					}

					if (ex is LockTimeOutException) {
						Program.Log.Write(VspLogMessageType.Error, ex.Message, ex);
					} else {
						Program.Log.Write(VspLogMessageType.Debug, ex.Message, ex);
					}
				}

				timeout = watchDogServiceTimeoutValue;
			}
		}
		#endregion

		/// <summary>
		/// Stamps every message with the same result, then commits once.
		/// </summary>
		private void SetError(UnitOfWork session, IEnumerable<DbMailingMessage> dbMailingMessages, DateTime utcTime, ErrorEnum error, bool allowRetry, int maxRetryCount) {
			dbMailingMessages.ForEach(c => SetErrorInternal(c, utcTime, error, allowRetry, maxRetryCount));
			session.CommitChanges();
		}
		private void SetError(UnitOfWork session, DbMailingMessage dbMailingMessage, DateTime utcTime, ErrorEnum error, bool allowRetry, int maxRetryCount) {
			SetErrorInternal(dbMailingMessage, utcTime, error, allowRetry, maxRetryCount);
			session.CommitChanges();
		}

		/// <summary>
		/// Sets error and time and increments the retry count, starting at 1 when it is null. The
		/// message is done on Ok, when retry is disallowed, or at the limit. For example, a third
		/// failure gives count 3, and 3 &lt;= 3 marks it done.
		/// </summary>
		private void SetErrorInternal(DbMailingMessage dbMailingMessage, DateTime utcTime, ErrorEnum error, bool allowRetry, int maxRetryCount) {
			dbMailingMessage.SentError = (int)error;
			dbMailingMessage.SentTime = utcTime;
			dbMailingMessage.SentRetryCount = dbMailingMessage.SentRetryCount == null ? (byte)1 : (byte)(dbMailingMessage.SentRetryCount + 1);
			if (error == ErrorEnum.Ok || !allowRetry || maxRetryCount <= (int?)dbMailingMessage.SentRetryCount) {
				dbMailingMessage.IsDone = true;
			}
		}
	}
}
