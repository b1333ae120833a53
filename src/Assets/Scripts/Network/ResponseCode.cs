public class ResponseCode
{
	public const int ServerMaintenance = -9999;		// 서버점검
	public const int MVersionChanged = -14;			// 마켓V.Code 변경(업데이트할곳이 없다.)
	public const int BVersionChanged = -13;			// B. V.Code 변경
	public const int EncryptionError = -12;			// EncryptionError   
	public const int ParamsMismatch = -11;				// 헤더, 바디 데이터 포맷 다름.
	public const int ParamsCountMismatch = -10;			// 헤더, 바디 데이터 갯수 불일치
	public const int QueryFailed = -9;					// 쿼리 적용 안됨.
	public const int DiffVersionNum = -8;				// 버전번호 불일치
	public const int HttpCheckFailed = -7;				// http 체크 실패
	public const int DiffTimestamp = -6;				// 타임스탬프 불일치(10분 이상 틀림)
	public const int InvalidAuthority = -5;			// 권한침해
	public const int BFVersionChanged = -4;			// 내장버전 BF.V.Code 버전 업이 필요 하다는 코드 리턴하기 루틴임.
	public const int SessionDisconnected = -3;			// 세션이 끊어졌음.
	public const int AlreadyExist = -2;				// 이미 계정 있다.
	public const int InvalidParams = -1;					// 매개값이 비정상
	
	
	public const int Success = 0;							// 성공

	public const int InvalidID = 2;							// 사용할 수 없는 ID
	public const int ExistedID = 3;						// 이미 연결된 ID
	public const int DuplicationNickname = 6;			// 중복된 닉네임
	public const int UnknownNickname = 7;					// 등록하지 않은 닉네임
	public const int BlockedUser = 8;						// 차단된 사용자
	public const int QuitAccount = 9;						// 탈퇴한 계정
	public const int Join = 10;							// 가입자
	
	public const int InvalidCharacter = 20;				// 유효하지 않은 콘텐츠
	public const int NoHaveHeart = 21;						// 생명력 없음.
	public const int MaxHeart = 22;						// 생명력 가득참.
	
	public const int InvalidProduct = 30;					// 유효하지 않은 상품
	public const int NotEnoughGold = 31;					// 골드 부족
	public const int NotEnoughCash = 32;					// 캐시 부족
	public const int PriceMismatch = 33;					// 가격 불일치
	public const int ProductIsLocked = 36;					// 사용 가능하지 않은 상품
	public const int PetFullAtPetEgg = 37;					// 정원 가득 참
	
	public const int NotEnoughFruit = 61;					// 유효하지 않은 열매
	public const int NotEnoughFruitPoint = 62;				// 열매 포인트 부족
	public const int NotTodayFruit = 63;					// 오늘의 열매가 아님.
	public const int LimitOverExchangeCount = 64;			// 교환 불가능
	
	public const int BillingServiceFailed = 91;				// 유료 재화 충전 실패
	
	public const int InvalidMissionID = 121;					// 미션정보 오류
	public const int InvalidMissionIndex = 122;				// 먹이주기 슬롯정보 오류
	public const int InvalidMissionPost = 123;				// 미션 유효하지 않은 포스트 요청 오류.
	public const int MissionAlreadyComplete = 124;			// 이미 완료된 미션.
	
	public const int AlreadyMarketReviewed = 131;			// 마켓 리뷰 이미 완료된 상태.
}
