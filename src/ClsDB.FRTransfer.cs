/*
 * Moves task files in fixed-size chunks and updates the database as they finish. An audio file is
 * streamed out piece by piece, with the progress for each task kept in the shared
 * ClsConstClass.LstFRABuffer list. An uploaded document is gathered chunk by chunk in
 * ClsConstClass.LstFRDDBuffer, checked against a client hash, written under a Doc folder, and the
 * workflow row is then updated. Uploads take Begin_FR_Doc_FileUpload, then Upload_FR_Doc_FileChunk
 * calls in order, then End_FR_Doc_FileUpload. The remaining methods check workflow status, look up
 * roles and list or match task rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;

namespace SelmeLor
{
	public partial class ClsDB
	{
		/// <summary>
		/// Serves the next audio chunk only when the caller's filePosition equals the stored
		/// FilePosition_FRA. A repeated or skipped position gets an empty chunk marked EndOfFile.
		/// Every call reads the whole file again from disk.
		/// </summary>
		public DownloadChunk Download_FR_Audio_FileChunk(long taskId, long filePosition)
		{
			if (ClsConstClass.LstFRABuffer.Where((ClsFRABuffer x) => x.TaskID_FRA == taskId).Any<ClsFRABuffer>())
			{
				ClsFRABuffer buffer = ClsConstClass.LstFRABuffer.Where((ClsFRABuffer x) => x.TaskID_FRA == taskId).FirstOrDefault<ClsFRABuffer>();
				if (buffer.FilePosition_FRA == filePosition)
				{
					byte[] fileBytes = File.ReadAllBytes(buffer.FilePath_FRA);
					long chunkSize = 0L;
					// For example, if Default_ArraySize were 1000 and the file had 2500 bytes with
					// the position at 2000, then 2500 is not greater than 3000, so chunkSize
					// becomes 500.
					if (fileBytes.Length > buffer.FilePosition_FRA + ClsConstClass.Default_ArraySize)
					{
						chunkSize = ClsConstClass.Default_ArraySize;
					}
					else
					{
						chunkSize = fileBytes.Length - buffer.FilePosition_FRA;
					}
					// SubByteArrayFRA advances FilePosition_FRA and sets Status_FRA, so the
					// EndOfFile value below already reflects the position after this chunk.
					byte[] chunk = this.SubByteArrayFRA(taskId, fileBytes, chunkSize);
					// Data_FRA keeps growing with every chunk sent for the task.
					buffer.Data_FRA = ClsConstClass.Combine_Download(buffer.Data_FRA, chunk);
					return new DownloadChunk
					{
						Data = chunk,
						EndOfFile = buffer.Status_FRA
					};
				}
				return new DownloadChunk
				{
					Data = new byte[0],
					EndOfFile = true
				};
			}
			byte[] emptyData = new byte[0];
			return new DownloadChunk
			{
				Data = emptyData,
				EndOfFile = true
			};
		}

		/// <summary>
		/// Hashes the whole file on disk with MD5SHA1 so the client can compare it with what it
		/// received. It returns an empty string when the task has no entry or anything throws. The
		/// finally block drops the task's entry in every case, so later chunk requests for the task
		/// get the empty end-of-file reply.
		/// </summary>
		public string End_FR_Audio_FileDownload(long taskId)
		{
			try
			{
				if (ClsConstClass.LstFRABuffer.Where((ClsFRABuffer x) => x.TaskID_FRA == taskId).Any<ClsFRABuffer>())
				{
					ClsFRABuffer buffer = ClsConstClass.LstFRABuffer.Where((ClsFRABuffer x) => x.TaskID_FRA == taskId).FirstOrDefault<ClsFRABuffer>();
					byte[] contentBytes = File.ReadAllBytes(buffer.FilePath_FRA);
					return ClsConstClass.MD5SHA1(contentBytes);
				}
				return "";
			}
			catch (Exception)
			{
				return "";
			}
			finally
			{
				try
				{
					// With no matching entry, FirstOrDefault yields null and List.Remove(null)
					// just returns false; the empty catch absorbs any other failure.
					ClsConstClass.LstFRABuffer.Remove(ClsConstClass.LstFRABuffer.Where((ClsFRABuffer x) => x.TaskID_FRA == taskId).FirstOrDefault<ClsFRABuffer>());
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Discards any leftover upload entry for the task, then starts a fresh one at position 0
		/// with empty data. This happens only when a non-rejected FRFileList row for the task
		/// belongs to UserID. More than one such row makes SingleOrDefault throw, which ends in
		/// false.
		/// </summary>
		public bool Begin_FR_Doc_FileUpload(long TaskID, int UserID)
		{
			bool result;
			try
			{
				if (ClsConstClass.LstFRDDBuffer == null)
				{
					ClsConstClass.LstFRDDBuffer = new List<ClsFRDDBuffer>();
				}
				if (ClsConstClass.LstFRDDBuffer.Where((ClsFRDDBuffer x) => x.TaskID == TaskID).Any<ClsFRDDBuffer>())
				{
					ClsConstClass.LstFRDDBuffer.Remove(ClsConstClass.LstFRDDBuffer.Where((ClsFRDDBuffer x) => x.TaskID == TaskID).FirstOrDefault<ClsFRDDBuffer>());
				}
				WELDETECEntities WeldetecDB = new WELDETECEntities();
				FRFileList DBRow = WeldetecDB.FRFileLists.SingleOrDefault((FRFileList b) => b.TaskID == TaskID && b.Status != ClsConstClass.FR_Rejected);
				if (DBRow != null)
				{
					if (DBRow.UserID == UserID)
					{
						ClsConstClass.LstFRDDBuffer.Add(new ClsFRDDBuffer
						{
							UserID = UserID,
							TaskID = TaskID,
							FileName = DBRow.FileName,
							FilePosition = 0L,
							Data = new byte[0]
						});
						result = true;
					}
					else
					{
						result = false;
					}
				}
				else
				{
					result = false;
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// A chunk is refused only when FilePosition is behind the stored position. After two
		/// 1000-byte chunks the stored position is 2000, so resending at 1000 returns false, while
		/// 2000 or higher appends. The stored position is always reset to the total bytes held.
		/// </summary>
		public bool Upload_FR_Doc_FileChunk(long TaskID, byte[] Data, int FilePosition)
		{
			try
			{
				if (ClsConstClass.LstFRDDBuffer.Where((ClsFRDDBuffer x) => x.TaskID == TaskID).Any<ClsFRDDBuffer>())
				{
					ClsFRDDBuffer buffer = ClsConstClass.LstFRDDBuffer.Where((ClsFRDDBuffer x) => x.TaskID == TaskID).FirstOrDefault<ClsFRDDBuffer>();
					if (buffer.FilePosition > FilePosition)
					{
						return false;
					}
					buffer.Data = ClsConstClass.Combine(buffer.Data, Data);
					buffer.FilePosition = buffer.Data.Length;
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Compares the MD5SHA1 of the gathered bytes with Hash. On a match it writes path_ +
		/// folder + "\Doc\" + name + ".doc", calls CompleteTaskFR_ and then Update_InhouseFR. A
		/// failed update still returns false after the file has been written.
		/// </summary>
		public bool End_FR_Doc_FileUpload(long TaskID, string Hash, FrDemo Demo)
		{
			try
			{
				if (ClsConstClass.LstFRDDBuffer.Where((ClsFRDDBuffer x) => x.TaskID == TaskID).Any<ClsFRDDBuffer>())
				{
					ClsFRDDBuffer buffer = ClsConstClass.LstFRDDBuffer.Where((ClsFRDDBuffer x) => x.TaskID == TaskID).FirstOrDefault<ClsFRDDBuffer>();
					FRFileUploadDetails fileDetails = this.GetFileDetails(TaskID);
					string folder = fileDetails.Folder;
					string docFileName = fileDetails.FileName + ".doc";
					// The Doc folder is created before the hash check, so it exists even when the
					// hash does not match.
					string docFolder = ClsConstClass.path_ + folder + "\\Doc";
					if (!Directory.Exists(docFolder))
					{
						Directory.CreateDirectory(docFolder);
					}
					if (ClsConstClass.MD5SHA1(buffer.Data) == Hash)
					{
						File.WriteAllBytes(docFolder + "\\" + docFileName, buffer.Data);
						this.CompleteTaskFR_(TaskID);
						// Update_InhouseFR reads UserID from this task's buffer entry, so it has
						// to run before the finally block removes that entry.
						if (this.Update_InhouseFR(TaskID, Demo) == 1)
						{
							return true;
						}
						return false;
					}
					return false;
				}
				return false;
			}
			catch
			{
				return false;
			}
			finally
			{
				ClsConstClass.LstFRDDBuffer.Remove(ClsConstClass.LstFRDDBuffer.Where((ClsFRDDBuffer x) => x.TaskID == TaskID).FirstOrDefault<ClsFRDDBuffer>());
			}
		}

		/// <summary>
		/// Copies from FilePosition_FRA. With 2500 bytes and a size of 1000, the calls return 1000,
		/// 1000 and then 500 bytes, and Status_FRA becomes true on the last one. With exactly 2000
		/// bytes, the second call reaches the length and sets Status_FRA true.
		/// </summary>
		public byte[] SubByteArrayFRA(long TaskID, byte[] byteArray, long len)
		{
			byte[] chunk;
			if (ClsConstClass.LstFRABuffer.Where((ClsFRABuffer x) => x.TaskID_FRA == TaskID).Any<ClsFRABuffer>())
			{
				ClsFRABuffer buffer = ClsConstClass.LstFRABuffer.Where((ClsFRABuffer x) => x.TaskID_FRA == TaskID).FirstOrDefault<ClsFRABuffer>();
				if (buffer.FilePosition_FRA < byteArray.Length)
				{
					if (!(byteArray.Length < buffer.FilePosition_FRA + ClsConstClass.Default_ArraySize))
					{
						chunk = new byte[len];
						// This copies len bytes but advances by Default_ArraySize, so the two stay
						// in step only when the caller passes that size as len.
						Array.Copy(byteArray, buffer.FilePosition_FRA, chunk, 0L, len);
						buffer.FilePosition_FRA += ClsConstClass.Default_ArraySize;
						if (byteArray.Length == buffer.FilePosition_FRA)
						{
							buffer.Status_FRA = true;
						}
						else
						{
							buffer.Status_FRA = false;
						}
						return chunk;
					}
					long remaining = byteArray.Length - buffer.FilePosition_FRA;
					chunk = new byte[remaining];
					Array.Copy(byteArray, buffer.FilePosition_FRA, chunk, 0L, remaining);
					buffer.FilePosition_FRA += remaining;
					buffer.Status_FRA = true;
					return chunk;
				}
				// At or past the end, an empty array comes back and Status_FRA is left as it was.
				chunk = new byte[0];
				return chunk;
			}
			chunk = new byte[0];
			return chunk;
		}

		/// <summary>
		/// Does the same chunk walk as SubByteArrayFRA over LstFRDBuffer and its _FRD fields,
		/// including the same end-of-data rule.
		/// </summary>
		public byte[] SubByteArrayFRD(long TaskID, byte[] byteArray, long len)
		{
			byte[] chunk;
			if (ClsConstClass.LstFRDBuffer.Where((ClsFRDBuffer x) => x.TaskID_FRD == TaskID).Any<ClsFRDBuffer>())
			{
				ClsFRDBuffer buffer = ClsConstClass.LstFRDBuffer.Where((ClsFRDBuffer x) => x.TaskID_FRD == TaskID).FirstOrDefault<ClsFRDBuffer>();
				if (buffer.FilePosition_FRD < byteArray.Length)
				{
					if (!(byteArray.Length < buffer.FilePosition_FRD + ClsConstClass.Default_ArraySize))
					{
						chunk = new byte[len];
						Array.Copy(byteArray, buffer.FilePosition_FRD, chunk, 0L, len);
						if (byteArray.Length == buffer.FilePosition_FRD + ClsConstClass.Default_ArraySize)
						{
							buffer.FilePosition_FRD += ClsConstClass.Default_ArraySize;
							buffer.Status_FRD = true;
						}
						else
						{
							buffer.FilePosition_FRD += ClsConstClass.Default_ArraySize;
							buffer.Status_FRD = false;
						}
						return chunk;
					}
					long remaining = byteArray.Length - buffer.FilePosition_FRD;
					chunk = new byte[remaining];
					Array.Copy(byteArray, buffer.FilePosition_FRD, chunk, 0L, remaining);
					buffer.FilePosition_FRD += remaining;
					buffer.Status_FRD = true;
					return chunk;
				}
				chunk = new byte[0];
				return chunk;
			}
			chunk = new byte[0];
			return chunk;
		}

		/// <summary>
		/// Gives success only when the task's workflow row is at ReadyFor_FR, failure for any other
		/// status, and error when no row exists.
		/// </summary>
		public int Is_ValidFRCheck(long TaskID, int UserID)
		{
			WELDETECEntities weldetecEntities = new WELDETECEntities();
			InhouseWorkFlow Dbrow = weldetecEntities.InhouseWorkFlows.SingleOrDefault((InhouseWorkFlow b) => b.TaskID == TaskID);
			if (Dbrow != null)
			{
				if (Dbrow.WorkStatus == ClsConstClass.ReadyFor_FR)
				{
					return ClsConstClass.FR_Check_Success;
				}
				return ClsConstClass.FR_Check_Failed;
			}
			return ClsConstClass.FR_Check_Error;
		}

		/// <summary>
		/// MLS and QA users may act on tasks at either ReadyFor_MLS or ReadyFor_QA, while QC and
		/// QC2 each match one status. Other user types, and a null WorkStatus, end in failure.
		/// </summary>
		public int Is_ValidUploadCheck(long TaskID, int UserID, int UserType)
		{
			WELDETECEntities weldetecEntities = new WELDETECEntities();
			InhouseWorkFlow inhouseWorkFlow = weldetecEntities.InhouseWorkFlows.SingleOrDefault((InhouseWorkFlow b) => b.TaskID == TaskID);
			if (inhouseWorkFlow == null)
			{
				return ClsConstClass.Upload_Check_Error;
			}
			int? workStatus = inhouseWorkFlow.WorkStatus;
			if (UserType == ClsConstClass.MLS || UserType == ClsConstClass.QA)
			{
				if (workStatus == ClsConstClass.ReadyFor_MLS || workStatus == ClsConstClass.ReadyFor_QA)
				{
					return ClsConstClass.Upload_Check_Success;
				}
				return ClsConstClass.Upload_Check_Failed;
			}
			if (UserType == ClsConstClass.QC)
			{
				if (workStatus == ClsConstClass.ReadyFor_QC)
				{
					return ClsConstClass.Upload_Check_Success;
				}
				return ClsConstClass.Upload_Check_Failed;
			}
			if (UserType == ClsConstClass.QC2)
			{
				if (workStatus == ClsConstClass.ReadyFor_QC2)
				{
					return ClsConstClass.Upload_Check_Success;
				}
				return ClsConstClass.Upload_Check_Failed;
			}
			return ClsConstClass.Upload_Check_Failed;
		}

		/// <summary>
		/// Needs the task's upload entry to still exist and its user to have the FR role. It clears
		/// the in-use, allotment and autosave flags, marks the task Finished, records the FR user,
		/// the demographics from Demo and the local time. It returns 1 only when SaveChanges
		/// succeeds and 0 otherwise.
		/// </summary>
		public int Update_InhouseFR(long TaskID, FrDemo Demo)
		{
			int result;
			if (ClsConstClass.LstFRDDBuffer.Where((ClsFRDDBuffer x) => x.TaskID == TaskID).Any<ClsFRDDBuffer>())
			{
				ClsFRDDBuffer buffer = ClsConstClass.LstFRDDBuffer.Where((ClsFRDDBuffer x) => x.TaskID == TaskID).FirstOrDefault<ClsFRDDBuffer>();
				int UserType = this.GetUserRole(buffer.UserID);
				if (UserType == ClsConstClass.FR)
				{
					WELDETECEntities weldetecEntities = new WELDETECEntities();
					InhouseWorkFlow inhouseWorkFlow = weldetecEntities.InhouseWorkFlows.SingleOrDefault((InhouseWorkFlow b) => b.TaskID == TaskID);
					if (inhouseWorkFlow != null)
					{
						inhouseWorkFlow.Inuse = ClsConstClassHT.NotInuse;
						inhouseWorkFlow.Allotted = ClsConstClassHT.NotAlloted;
						inhouseWorkFlow.AutoSaved = ClsConstClassHT.AutoSaved_No;
						inhouseWorkFlow.HomeTrans = ClsConstClassHT.NotAlloted;
						inhouseWorkFlow.AutoSavedUser = 0;
						inhouseWorkFlow.WorkStatus = ClsConstClass.Finished;
						inhouseWorkFlow.FR = buffer.UserID;
						inhouseWorkFlow.PatientName = Demo.PatientName;
						inhouseWorkFlow.DOB = Demo.DOB;
						inhouseWorkFlow.MRN = Demo.MRN;
						inhouseWorkFlow.DictatorInitials = Demo.DictatorInitials;
						inhouseWorkFlow.FRLC = Demo.LC;
						inhouseWorkFlow.FRDate = DateTime.Now;
						try
						{
							weldetecEntities.SaveChanges();
							result = 1;
						}
						catch
						{
							result = 0;
						}
					}
					else
					{
						result = 0;
					}
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// Collects the HTID of each active task and returns one CancelInfo for each rejected
		/// FRFileList row whose FRID is among them. The FRID is carried back in HTID.
		/// </summary>
		public CancelInfo[] GetCancelledFR(CancelInfo[] ActiveTasks)
		{
			long[] FRIDs = new long[ActiveTasks.Count<CancelInfo>()];
			for (int i = 0; i < ActiveTasks.Count<CancelInfo>(); i++)
			{
				FRIDs[i] = ActiveTasks[i].HTID;
			}
			WELDETECEntities weldetecEntities = new WELDETECEntities();
			List<CancelInfo> cancelledTasks = (from x in weldetecEntities.FRFileLists
			where x.Status == ClsConstClass.FR_Rejected && FRIDs.Contains((long)x.FRID)
			select new CancelInfo
			{
				HTID = x.FRID
			}).ToList<CancelInfo>();
			return cancelledTasks.ToArray();
		}

		/// <summary>
		/// Returns 0 for an unknown user. A user whose Role is null makes Role.Value throw
		/// InvalidOperationException.
		/// </summary>
		public int GetUserRole(int UserID)
		{
			WELDETECEntities WeldetecDB = new WELDETECEntities();
			User item = WeldetecDB.Users.SingleOrDefault((User b) => b.ID == UserID);
			if (item != null)
			{
				return item.Role.Value;
			}
			return 0;
		}

		public List<FrFileList> GetFRTasks(int UserID)
		{
			WELDETECEntities weldetecEntities = new WELDETECEntities();
			var IQ_Files = from F in weldetecEntities.FRFileLists
			join I in weldetecEntities.InhouseWorkFlows on F.TaskID equals I.TaskID
			select new
			{
				F,
				I
			};
			// The filter runs in the database on the joined rows. Numbering happens after ToList,
			// so SLNO counts from 1 in the order returned. A null DOB becomes "", and a null
			// TaskID or Priority makes .Value throw.
			return IQ_Files.Where(P => P.F.UserID == UserID && P.F.Status == ClsConstClass.FR_Processing && P.F.Active == ClsConstClass.FR_Active).ToList()
			.Select((x, index) => new FrFileList
			{
				SLNO = index + 1,
				FRID = x.F.FRID,
				TaskID = x.F.TaskID.Value,
				PatientName = x.I.PatientName,
				DOB = ((x.I.DOB != null) ? x.I.DOB : ""),
				HospitalNo = x.I.MRN,
				DictatorInitials = x.I.DictatorInitials,
				Folder = x.F.Folder,
				FileName = x.F.FileName,
				Priority = x.F.Priority.Value
			}).ToList<FrFileList>();
		}
	}
}
