namespace ELTEMEX.Code.Data {
    /// <summary>
    /// Proposal status of a contract; NONE is first so a contract without the field reads back as
    /// NONE.
    /// </summary>
    public enum ProposalStatus {
        NONE,
        AWARD,
        REJECT,
        WITHDRAWN
    }

    public enum ContractStatus {
        Proposal,
        In_Progress,
        Complete
    }

    public enum ErrorType {
        Import,
        Database,
        Exception
    }
}
