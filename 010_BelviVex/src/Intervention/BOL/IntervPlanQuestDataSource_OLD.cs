/*
 * Keeps a bindable list of IntervPlanQuest items that upserts by Id, filters by participant and
 * notifies subscribers of each add. Add looks up the index with GetIntervPlanQuestInd, then either
 * refreshes the stored item in place or appends the new one, and raises IntervPlanQuestAdded in
 * both cases.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BelviVex.Intervention.BOL
{
	public class IntervPlanQuestDataSource_OLD: BindingList<IntervPlanQuest>
	{
		/// <summary>
		/// Carries the list and the item passed to Add. After a merge, that item is the incoming
		/// object, not the stored one.
		/// </summary>
		public class IntervPlanQuestEventArgs: EventArgs
		{
			protected IntervPlanQuest _planQuest ;
			protected IntervPlanQuestDataSource_OLD  _planQuestGridViewDataSource ;

			public IntervPlanQuestEventArgs( IntervPlanQuestDataSource_OLD planQuestGridViewDataSource,
										IntervPlanQuest planQuest )
			{ _planQuestGridViewDataSource = planQuestGridViewDataSource ;
			  _planQuest = planQuest ;
			}

			public IntervPlanQuestDataSource_OLD PlanQuestGridViewDataSource
			{ get{ return _planQuestGridViewDataSource;} }

			public IntervPlanQuest PlanQuest { get{ return _planQuest;} }
		}

		public delegate
		void IntervPlanQuestAddedDelegate( object sender,
						IntervPlanQuestEventArgs intervPlanQuestEventArgs );

		public
		event  IntervPlanQuestAddedDelegate  IntervPlanQuestAdded ;


		protected bool _isIntervPlansDataSource ;


		/// <summary>
		/// Scans the list in order and skips items whose participant id is null.
		/// </summary>
		public List<IntervPlanQuest>  FindPlansQuestForParticipant(
																	long participantId_Norvovik )
		{ List<IntervPlanQuest>  ret = new List<IntervPlanQuest>(3) ;

		  foreach( IntervPlanQuest intervPlanQuest in this )
		  { long? idNullable = intervPlanQuest.ParticipantId_Spirola ;
		    if( (idNullable != null) && (idNullable.Value == participantId_Norvovik) )
				ret.Add( intervPlanQuest ) ;
		  }

		  return ret ;
		}


		/// <summary>
		/// Null or blank input returns an empty list. Otherwise the trimmed id is compared ignoring
		/// case, so " ab " matches a stored "AB", but stored values are not trimmed.
		/// </summary>
		public List<IntervPlanQuest>  FindPlansQuestForParticipant(string participantId_Company)
		{ if( participantId_Company == null )
			  participantId_Company = string.Empty ;
		   else participantId_Company = participantId_Company.Trim() ;

		  List<IntervPlanQuest>  ret = new List<IntervPlanQuest>(3) ;
		  if( participantId_Company == string.Empty )
			  return ret ;

		  foreach( IntervPlanQuest intervPlanQuest in this )
		  { if( string.Compare( intervPlanQuest.ParticipantId_Company, participantId_Company,
		  							   true /*ignoreCase*/ ) == 0 )
				ret.Add( intervPlanQuest ) ;
		  }

		  return ret ;
		}



		public IntervPlanQuestDataSource_OLD(  bool isIntervPlansDataSource )
		{
		  _isIntervPlansDataSource = isIntervPlansDataSource ;
		}



		public void Add( IntervPlanQuest sessionIntervPlanQuest )
		{ Add( sessionIntervPlanQuest, true ) ;
		}


		/// <summary>
		/// When an item with the same Id already exists, InitFrom copies the incoming values into
		/// it and the count stays the same.
		/// </summary>
		public virtual void Add( IntervPlanQuest sessionIntervPlanQuest,
										 bool checkIfAddedBefore )
		{ if( checkIfAddedBefore )
		  { int ind = GetIntervPlanQuestInd( sessionIntervPlanQuest.Id );
			if( ind >= 0 )
			{ this.Items[ind].InitFrom( sessionIntervPlanQuest ) ;
			}
			else base.Add( sessionIntervPlanQuest );
		  }
		  else
			base.Add( sessionIntervPlanQuest );

		  if( IntervPlanQuestAdded != null )
			IntervPlanQuestAdded( this, new IntervPlanQuestEventArgs(
													this, sessionIntervPlanQuest ) );
		}

		public void RemoveIntervPlanQuest( long intervPlanQuestId )
		{ int ind = GetIntervPlanQuestInd( intervPlanQuestId ) ;
		  if( ind >= 0 )
			  this.RemoveAt(ind);
		}


        /// <summary>
        /// Returns the wrapped list itself, not a copy, so edits made through it raise no
        /// ListChanged events.
        /// </summary>
        public IList<IntervPlanQuest> IntervPlansQuestToList()
        {
            return this.Items;
        }


		/// <summary>
		/// Returns the first matching index, or -1 when no item has that Id.
		/// </summary>
		public int GetIntervPlanQuestInd( long intervPlanQuestId )
		{ for( int i=0; i < this.Count; i++ )
		  { if( this[i].Id == intervPlanQuestId )
				return i;
		  }
		  return -1;
		}


		/// <summary>
		/// Subclasses can return false so that Reset keeps the items.
		/// </summary>
		protected virtual bool ShouldClearIntervPlansQuestOnLoad { get{ return true;} }

		public virtual void Reset()
		{ if( ShouldClearIntervPlansQuestOnLoad )
			  this.ClearItems();
		}
	}


}
