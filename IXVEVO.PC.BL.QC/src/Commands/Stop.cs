/*
 * Carries stop options: the post-run action for the reservation and whether autostart is kept.
 */
using IXVEVO.PC.BL.Reservations;
using IXVEVO.PC.Rest;
using System;

namespace IXVEVO.PC.BL.QC.Commands
{
	public class Stop: Resource, BL.Commands.IStop
	{
		public PostRunTimeSlotActionsEnum? PostRunTimeSlotAction
		{
			// Parsing ignores case, so "release" and "Release" give the same member. The declared
			// type is nullable, but this getter never returns null.
			get { return (PostRunTimeSlotActionsEnum)Enum.Parse(typeof(PostRunTimeSlotActionsEnum), this["reservation_post_stop_action"].ToString(), true); }
			set { this["reservation_post_stop_action"] = value; }
		}

		public bool PreserveAutostart
		{
			get => System.Convert.ToBoolean(this["preserve_autostart"]);
			set => this["preserve_autostart"] = value;
		}
	}
}
